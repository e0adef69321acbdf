/*
 * Plain data shapes: Item pairs an Attrs with a Resrs, and Re holds a name and a url.
 */
namespace eForms.Model.IDM
{
    public class Item
    {
        public Attrs attrs { get; set; }
        public Resrs resrs { get; set; }
    }

    public class Re
    {
        public string name { get; set; }
        public string url { get; set; }
    }
}
