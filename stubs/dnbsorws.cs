// Stand-in for the SOR web service (com.quavanex.dnbsorwebservices.dnbsorws), which can't be had here.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace com.quavanex.dnbsorwebservices.dnbsorws
{
    // Stands in for the SOR web service and the system of record behind it: it keeps its data in the XML
    // file that SORWS_DATA_PATH names, <sor login password><project id><product id ...><job id relation
    // effectivity soiState .../></product></project></sor>. filterString, rtXSLPath and rtXSDPath are the
    // SOR's own: this stand-in passes over them.
    public class DNBSORWS
    {
        private readonly string path = System.Environment.GetEnvironmentVariable("SORWS_DATA_PATH");
        private XDocument data;

        // The project, or null when the login or password differ from the root's or the project is not there.
        private XElement project(string login, string passWord, string projectID)
        {
            data = XDocument.Load(path);
            if ((string) data.Root.Attribute("login") != login || (string) data.Root.Attribute("password") != passWord)
                return null;
            return withID(data.Root.Elements("project"), projectID);
        }

        private static XElement withID(IEnumerable<XElement> elements, string id)
        {
            return elements.FirstOrDefault(e => (string) e.Attribute("id") == id);
        }

        // The ids of the elements whose attributes equal attrValue[i] for each attrName[i] that isn't null.
        private static string[] matching(IEnumerable<XElement> elements, string[] attrName, string[] attrValue)
        {
            return elements.Where(e => attrName == null || Enumerable.Range(0, attrName.Length)
                    .All(i => attrName[i] == null || (string) e.Attribute(attrName[i]) == attrValue[i]))
                .Select(e => (string) e.Attribute("id")).ToArray();
        }

        private XElement job(string login, string passWord, string projectID, string jobID)
        {
            XElement proj = project(login, passWord, projectID);
            return proj == null ? null : withID(proj.Elements("product").Elements("job"), jobID);
        }

        public string[] getProductIDList(string login, string passWord,
            string projectID, string[] attrName, string[] attrValue)
        {
            XElement proj = project(login, passWord, projectID);
            return proj == null ? null : matching(proj.Elements("product"), attrName, attrValue);
        }

        public string[] getJobList(string login, string passWord,
            string projectID, string FilterString, string productID, string procToProdReltion,
            string[] attrName, string[] attrValue)
        {
            XElement proj = project(login, passWord, projectID);
            XElement product = proj == null ? null : withID(proj.Elements("product"), productID);
            if (product == null)
                return null;
            return matching(product.Elements("job").Where(j => string.IsNullOrEmpty(procToProdReltion)
                || (string) j.Attribute("relation") == procToProdReltion), attrName, attrValue);
        }

        public string getReleaseTableStatus(string login, string passWord,
            string projectID, string filterString, string e5JobID, string rtXSLPath,
            string rtXSDPath)
        {
            return job(login, passWord, projectID, e5JobID)?.ToString();
        }

        public string setReleaseTableStatus(string login, string passWord,
            string projectID, string filterString, string jobID, string effectivity,
            string soiState, bool pdXMLFlag)
        {
            XElement j = job(login, passWord, projectID, jobID);
            if (j == null)
                return null;
            j.SetAttributeValue("effectivity", effectivity);
            j.SetAttributeValue("soiState", soiState);
            j.SetAttributeValue("pdXML", pdXMLFlag ? "true" : "false");
            data.Save(path);
            return j.ToString();
        }
    }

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
