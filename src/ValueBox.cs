using System.Windows.Forms;

namespace DMR
{
    /// <summary>
    /// A value box that keeps every edit under Mono. There, when validating an edit leaves its
    /// text as it was, ChangingText stays set and the next edit typed into the box is dropped.
    /// </summary>
    public class ValueBox : NumericUpDown
    {
        protected override void UpdateEditText()
        {
            base.UpdateEditText();
            ChangingText = false;
        }
    }
}
