namespace torleVel
{
    /// <summary>
    /// The chapters list (rbBible._myChapters). It is made before rbBible sets
    /// Common.Instance.bkRect, so it builds on RBListBox, whose buffer follows its own size.
    /// </summary>
    public class ChaptersListBox : RBListBox
    {
    }
}
