/*
 * Holds a text and value pair for one combo box option; both start as empty strings.
 */
namespace ValsaTix
{
    /// <summary>
    /// easycomboboxOption
    /// </summary>
    public class Option
    {
        public Option()
        {
            this.text = "";
            this.value = "";
        }
        public string text { get; set; }
        public string value { get; set; }
    }
}
