/*
 * A client proxy for a SOAP web service, built on SoapHttpClientProtocol, exposing four remote
 * operations: xmlAdminPath, fileFullPath, getRBBibleWebXmlFileCache and getXmlSingleElement. Each
 * operation has a blocking method that calls Invoke and casts the first element of the returned
 * array to the expected type. Each also has a Begin/End pair that runs the same request
 * asynchronously. Arguments travel positionally in an object array as wrapped document-literal
 * SOAP, and every call goes to the endpoint in Url, which the constructor sets.
 */
namespace torleVel.com.talmeren.www {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "torleVel_WM_ServiceSoap", Namespace = "http://www.talmeren.example/torleVel_WM_Service/")]
    public class torleVel_WM_Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public torleVel_WM_Service() {
            // Url can be reassigned after construction to target another endpoint; each later call
            // uses the current value.
            this.Url = "http://www.talmeren.example/torleVel_WM_Service/torleVel_WM_Service.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.talmeren.example/torleVel_WM_Service/xmlAdminPath", RequestNamespace="http://www.talmeren.example/torleVel_WM_Service/", ResponseNamespace="http://www.talmeren.example/torleVel_WM_Service/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string xmlAdminPath() {
            // Invoke serialises the empty argument array into the request, sends it and returns
            // the deserialised reply values; a SOAP fault from the server is thrown as a
            // SoapException.
            object[] results = this.Invoke("xmlAdminPath", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginxmlAdminPath(System.AsyncCallback callback, object asyncState) {
            // Starts the same request without blocking; the callback and asyncState pass through,
            // and the returned IAsyncResult must be given to EndxmlAdminPath to obtain the string.
            return this.BeginInvoke("xmlAdminPath", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndxmlAdminPath(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the reply if it has not yet arrived and rethrows any exception
            // raised by the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.talmeren.example/torleVel_WM_Service/fileFullPath", RequestNamespace="http://www.talmeren.example/torleVel_WM_Service/", ResponseNamespace="http://www.talmeren.example/torleVel_WM_Service/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string fileFullPath(string fileName) {
            object[] results = this.Invoke("fileFullPath", new object[] {
                        fileName});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginfileFullPath(string fileName, System.AsyncCallback callback, object asyncState) {
            // Like the other Begin methods, this returns at once; EndfileFullPath later yields the
            // path string.
            return this.BeginInvoke("fileFullPath", new object[] {
                        fileName}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndfileFullPath(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.talmeren.example/torleVel_WM_Service/getRBBibleWebXmlFileCache", RequestNamespace="http://www.talmeren.example/torleVel_WM_Service/", ResponseNamespace="http://www.talmeren.example/torleVel_WM_Service/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode getRBBibleWebXmlFileCache([System.Xml.Serialization.XmlElementAttribute("fileFullPath")] string fileFullPath1) {
            // The parameter's XmlElement attribute sends it under the element name fileFullPath,
            // so the C# name fileFullPath1 never reaches the wire.
            object[] results = this.Invoke("getRBBibleWebXmlFileCache", new object[] {
                        fileFullPath1});
            // The reply is handed back as an untyped XmlNode, leaving the caller to read the
            // returned XML.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetRBBibleWebXmlFileCache(string fileFullPath1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getRBBibleWebXmlFileCache", new object[] {
                        fileFullPath1}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlNode EndgetRBBibleWebXmlFileCache(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.talmeren.example/torleVel_WM_Service/getXmlSingleElement", RequestNamespace="http://www.talmeren.example/torleVel_WM_Service/", ResponseNamespace="http://www.talmeren.example/torleVel_WM_Service/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlElement getXmlSingleElement(string filePath, string xPath) {
            // filePath and xPath are serialised in this array order, which must match the
            // operation's parameter order.
            object[] results = this.Invoke("getXmlSingleElement", new object[] {
                        filePath,
                        xPath});
            // The cast throws InvalidCastException if the first reply value is not an XmlElement.
            return ((System.Xml.XmlElement)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetXmlSingleElement(string filePath, string xPath, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getXmlSingleElement", new object[] {
                        filePath,
                        xPath}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Xml.XmlElement EndgetXmlSingleElement(System.IAsyncResult asyncResult) {
            // Completes a BegingetXmlSingleElement call, casting its result the same way as the
            // blocking method.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlElement)(results[0]));
        }
    }
}
