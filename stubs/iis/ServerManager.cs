// Stand-in for Microsoft.Web.Administration (IIS): only the members 001_Setup's Win2008 calls. State lives in
// an applicationHost.config laid out like IIS's (path: env IIS_APPHOST_CONFIG, else ./applicationHost.config).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Microsoft.Web.Administration
{
    public enum ManagedPipelineMode { Integrated = 0, Classic = 1 }

    public sealed class ServerManager : IDisposable
    {
        const string NewFile = "<configuration><system.applicationHost><applicationPools /><sites>"
            + "<site name='Default Web Site' id='1'><application path='/'><virtualDirectory path='/' physicalPath='%SystemDrive%\\inetpub\\wwwroot' />"
            + "</application></site></sites></system.applicationHost><system.webServer><security><isapiCgiRestriction>"
            + "<add path='%windir%\\Microsoft.NET\\Framework64\\v4.0.30319\\aspnet_isapi.dll' allowed='false' groupId='ASP.NET v4.0.30319' description='ASP.NET v4.0.30319' />"
            + "</isapiCgiRestriction></security></system.webServer></configuration>";
        readonly string file = Environment.GetEnvironmentVariable("IIS_APPHOST_CONFIG");
        readonly XmlDocument doc = new XmlDocument();

        public ServerManager()
        {
            if (string.IsNullOrEmpty(file)) file = "applicationHost.config";
            // With no file, this stub starts from the fixed minimal configuration above and
            // creates the file on CommitChanges; IIS itself always works on its existing
            // applicationHost.config.
            if (File.Exists(file)) doc.Load(file); else doc.LoadXml(NewFile);
        }
        XmlElement Host(string name) { return (XmlElement)doc.SelectSingleNode("configuration/system.applicationHost/" + name); }
        public SiteCollection Sites { get { return new SiteCollection(Host("sites")); } }
        public ApplicationPoolCollection ApplicationPools { get { return new ApplicationPoolCollection(Host("applicationPools")); } }
        public Configuration GetApplicationHostConfiguration() { return new Configuration(doc); }
        public void CommitChanges() { doc.Save(file); }
        public void Dispose() { }
    }

    // The XML element a wrapper stands for: keyed children, attributes.
    public abstract class XmlBacked
    {
        internal readonly XmlElement E;
        internal XmlBacked(XmlElement e) { E = e; }
        internal IEnumerable<XmlElement> Kids(string tag) { return E.ChildNodes.OfType<XmlElement>().Where(c => c.Name == tag); }
        internal XmlElement Child(string tag, string key, string value)
        {
            return Kids(tag).FirstOrDefault(c => string.Equals(c.GetAttribute(key), value, StringComparison.OrdinalIgnoreCase));
        }
        internal XmlElement AddChild(string tag, string key, string value)
        {
            if (Child(tag, key, value) != null) throw new InvalidOperationException("Cannot add duplicate " + tag + " " + key + "=" + value);
            var c = E.OwnerDocument.CreateElement(tag);
            c.SetAttribute(key, value);
            return (XmlElement)E.AppendChild(c);
        }
        internal static void Drop(XmlBacked x)
        {
            if (x == null) throw new ArgumentNullException("element");
            x.E.ParentNode.RemoveChild(x.E);
        }
        internal string Attr(string name) { return E.HasAttribute(name) ? E.GetAttribute(name) : null; }
        internal void Attr(string name, object value) { E.SetAttribute(name, value is bool ? value.ToString().ToLowerInvariant() : value.ToString()); }
    }

    public sealed class SiteCollection : XmlBacked
    {
        internal SiteCollection(XmlElement e) : base(e) { }
        public Site this[string name] { get { var s = Child("site", "name", name); return s == null ? null : new Site(s); } }
    }

    public sealed class Site : XmlBacked
    {
        internal Site(XmlElement e) : base(e) { }
        public ApplicationCollection Applications { get { return new ApplicationCollection(E); } }
    }

    public sealed class ApplicationCollection : XmlBacked
    {
        internal ApplicationCollection(XmlElement site) : base(site) { }
        public Application this[string path] { get { var a = Child("application", "path", path); return a == null ? null : new Application(a); } }
        public Application Add(string path, string physicalPath)
        {
            var app = AddChild("application", "path", path);
            var vdir = (XmlElement)app.AppendChild(E.OwnerDocument.CreateElement("virtualDirectory"));
            vdir.SetAttribute("path", "/");
            vdir.SetAttribute("physicalPath", physicalPath);
            return new Application(app);
        }
        public void Remove(Application application) { Drop(application); }
    }

    public sealed class Application : XmlBacked
    {
        internal Application(XmlElement e) : base(e) { }
        public string ApplicationPoolName { get { return Attr("applicationPool"); } set { Attr("applicationPool", value); } }
    }

    public sealed class ApplicationPoolCollection : XmlBacked
    {
        internal ApplicationPoolCollection(XmlElement e) : base(e) { }
        public ApplicationPool this[string name] { get { var p = Child("add", "name", name); return p == null ? null : new ApplicationPool(p); } }
        public ApplicationPool Add(string name) { return new ApplicationPool(AddChild("add", "name", name)); }
        public void Remove(ApplicationPool pool) { Drop(pool); }
    }

    public sealed class ApplicationPool : XmlBacked
    {
        internal ApplicationPool(XmlElement e) : base(e) { }
        public ManagedPipelineMode ManagedPipelineMode
        {
            get { return (ManagedPipelineMode)Enum.Parse(typeof(ManagedPipelineMode), Attr("managedPipelineMode") ?? "Integrated", true); }
            set { Attr("managedPipelineMode", value); }
        }
        public bool Enable32BitAppOnWin64 { get { return Attr("enable32BitAppOnWin64") == "true"; } set { Attr("enable32BitAppOnWin64", value); } }
        public string ManagedRuntimeVersion { get { return Attr("managedRuntimeVersion"); } set { Attr("managedRuntimeVersion", value); } }
        /// <summary>
        /// Does nothing in this stub; in IIS it recycles the pool's worker processes.
        /// </summary>
        public void Recycle() { }
    }

    public sealed class Configuration
    {
        readonly XmlDocument doc;
        internal Configuration(XmlDocument d) { doc = d; }
        public ConfigurationSection GetSection(string path)
        {
            var e = (XmlElement)doc.SelectSingleNode("configuration/" + path);
            // A section missing from the file throws here; IIS instead returns the section with
            // the defaults from its schema.
            if (e == null) throw new ArgumentException("No section " + path);
            return new ConfigurationSection(e);
        }
    }

    public sealed class ConfigurationSection : XmlBacked
    {
        internal ConfigurationSection(XmlElement e) : base(e) { }
        public ConfigurationElementCollection GetCollection() { return new ConfigurationElementCollection(E); }
    }

    public sealed class ConfigurationElementCollection : XmlBacked, IEnumerable<ConfigurationElement>
    {
        internal ConfigurationElementCollection(XmlElement e) : base(e) { }
        public IEnumerator<ConfigurationElement> GetEnumerator() { return Kids("add").Select(c => new ConfigurationElement(c)).ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class ConfigurationElement : XmlBacked
    {
        internal ConfigurationElement(XmlElement e) : base(e) { }
        public object this[string attributeName] { get { return Attr(attributeName); } set { Attr(attributeName, value); } }
    }
}
