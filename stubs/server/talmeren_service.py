#!/usr/bin/env python3
# Stand-in for the talmeren web service (torleVel_WM_Service) and its download files.
# The program reaches it through the proxy setting http_proxy=http://127.0.0.1:PORT, so requests
# come in proxy form (absolute URLs) for any host. It answers the two SOAP 1.1 calls the program
# makes, from its data folder, and serves the files in data/downloads on GET.
#   usage: python3 stubs/server/talmeren_service.py PORT
import os
import subprocess
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
DATA = os.path.join(HERE, "data")
NS = "http://www.talmeren.example/torleVel_WM_Service/"
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"


def build_downloads():
    """Builds each translation offered for download from its SQL text, as the program's own DBs are."""
    os.makedirs(os.path.join(DATA, "downloads"), exist_ok=True)
    target = os.path.join(DATA, "downloads", "wm_asv.sdf")
    if os.path.exists(target):
        os.remove(target)
    with open(os.path.join(HERE, "..", "..", "src", "DBs", "books.sql"), "rb") as books, \
            open(os.path.join(HERE, "wm_asv.sql"), "rb") as verses:
        subprocess.run(["sqlite3", target], input=books.read() + verses.read(), check=True)


def in_data(path):
    """The full path of a name in the data folder (or of a full path already there), None outside it."""
    full = os.path.realpath(path if path.startswith(DATA + os.sep) else os.path.join(DATA, path.lstrip("/\\")))
    return full if full.startswith(DATA + os.sep) else None


def file_full_path(args):
    return escape(in_data(args.get("fileName", "")) or "")


def xml_file_cache(args):
    path = in_data(args.get("fileFullPath", ""))
    root = ET.parse(path).getroot()
    root.set("xmlns", "")
    return ET.tostring(root, encoding="unicode")


CALLS = {"fileFullPath": file_full_path, "getRBBibleWebXmlFileCache": xml_file_cache}


class Handler(BaseHTTPRequestHandler):
    def send(self, status, body, content_type):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = in_data(urlsplit(self.path).path)
        if path is None or not path.startswith(os.path.join(DATA, "downloads") + os.sep) or not os.path.isfile(path):
            self.send(404, b"Not found", "text/plain")
            return
        with open(path, "rb") as f:
            self.send(200, f.read(), "application/octet-stream")

    def do_POST(self):
        action = self.headers.get("SOAPAction", "").strip('"')
        name = action[len(NS):] if action.startswith(NS) else ""
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            request = ET.fromstring(body).find("{%s}Body/{%s}%s" % (SOAP, NS, name))
            args = {child.tag.split("}")[-1]: child.text or "" for child in request}
            result = CALLS[name](args)
            answer = '<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>' % (name, NS, name, result, name, name)
            status = 200
        except Exception as e:
            answer = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring></soap:Fault>" % escape(repr(e))
            status = 500
        envelope = '<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body></soap:Envelope>' % (SOAP, answer)
        self.send(status, envelope.encode("utf-8"), "text/xml; charset=utf-8")


if __name__ == "__main__":
    build_downloads()
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    print("talmeren service stand-in on 127.0.0.1:%s" % sys.argv[1], flush=True)
    server.serve_forever()
