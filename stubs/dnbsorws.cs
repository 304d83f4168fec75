// Stand-in for the SOR web service's types (com.quavanex.dnbsorwebservices.dnbsorws), which can't be had here.
namespace com.quavanex.dnbsorwebservices.dnbsorws
{
    // The web service's attribute type: a name and its value.
    public class E5Attribute
    {
        private readonly string name;
        private readonly string value;

        public E5Attribute(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string getAttributeName()
        {
            return name;
        }

        public string getAttributeValue()
        {
            return value;
        }
    }
}
