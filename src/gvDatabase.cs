/*
 * Holds a glview XML document of renderers and extensions and answers filtered queries over it.
 * The constructor loads or creates the document, and AddRenderer and AddExtension append records.
 * The Renderers, Extensions and Vendors properties read the XML again on each access and apply
 * FilterExpression and FilterOperatingSystem. BuildDerivatedTables turns the current filtered
 * lists into lookup dictionaries, and the Select methods read only those dictionaries, so it must
 * run before them and again after the filters or the data change. Icon lookups go to native Win32
 * calls and are cached per vendor string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

using Amazon.S3;
using Amazon.S3.Model;

namespace openglex
{
/// <summary>
/// represent a glview database , expose object driven interface
/// open, query, add, update operation
/// </summary>
public class gvDatabase : oevDatabase
{
	public const int GV_DB_SGI=0;
	public const int GV_DB_NVIDIA=1;
	public const int GV_DB_DELPHI3D=2;
	public const int GV_DB_GOOGLE=3;
	public const int GV_DB_APPLE=4;
	public const int GV_DB_KHRONOS=5;
	public const int GV_DB_ZALVAREX=6;

	/// <summary>
	/// Caches native icon indices by vendor string, filled on the first lookup, so later lookups
	/// for the same string skip the native call.
	/// </summary>
	Dictionary<string,int> hVendorImageIcon=new Dictionary<string,int>();
	Dictionary<string,int> hVendorExtIcon  =new Dictionary<string,int>();

	/// <summary>
	/// These five tables are null until BuildDerivatedTables runs, and they reflect the filters in
	/// force at that time. They map renderer id to its extensions, id to highest version, vendor to
	/// its renderers, vendor to gvVendor, and id to renderer.
	/// </summary>
	private Dictionary<string,List<gvExtension>> mRendererToExtensions;
	private Dictionary<string,string> mRendererToVersion;
	private Dictionary<string,List<gvRenderer>> mVendorToRenderers;
	private Dictionary<string,gvVendor> mRenderersToVendor;
	private Dictionary<string,gvRenderer> mTableRenderers;
	/// <summary>
	/// given a selected group of renderers in an item array
	/// deduce the whole extension list
	/// </summary>
	/// <param name="addedItems"></param>
	/// <param name="pattern"></param>
	/// <returns></returns>
	public System.Linq.IOrderedEnumerable<gvExtension> SelectExtensionsFromRenderers(System.Collections.IList addedItems,string pattern)
	{
		// Extensions are merged by name across all selected renderers, so an extension exported by
		// several renderers appears once. Renderers with no recorded extensions are skipped.
		System.Collections.Generic.Dictionary<string,gvExtension> retExtensions=new System.Collections.Generic.Dictionary<string,gvExtension>();
		foreach (gvRenderer item in addedItems)
		{
			if (mRendererToExtensions.ContainsKey(item.id))
			{
				List<gvExtension>extensions=mRendererToExtensions[item.id];
				foreach (gvExtension ext in extensions)
					if(MatchPattern(ext.name,pattern))
					     retExtensions[ext.name]=ext;	
			}
		}
		if(retExtensions.Values.Count==0)
		{
			Console.WriteLine("");
		}
		return new System.Collections.Generic.List<gvExtension>(retExtensions.Values).OrderBy(p => p.name); ;
	}


	public System.Linq.IOrderedEnumerable<gvVendor> SelectVendorFromRenderers(System.Collections.IList addedItems,string searchPattern)
	{
		System.Collections.Generic.Dictionary<string,gvVendor> retVendors=new System.Collections.Generic.Dictionary<string,gvVendor>();
		foreach (gvRenderer item in addedItems)
		{
			// Vendors are deduplicated by the renderer's vendor string. A null entry, stored when
			// the vendor was filtered out at build time, is skipped.
			gvVendor vendor=mRenderersToVendor[item.vendor];
			if (vendor != null)
			{
				retVendors[item.vendor]=vendor;
			}
		}
		return new System.Collections.Generic.List<gvVendor>(retVendors.Values).OrderBy(p => p.name);
	}

	public System.Linq.IOrderedEnumerable<gvRenderer> SelectRenderersFromExtensions(System.Collections.IList addedItems,string searchPattern)
	{
		System.Collections.Generic.Dictionary<string,gvRenderer> retRenderers=new System.Collections.Generic.Dictionary<string,gvRenderer>();
		foreach(gvExtension item in addedItems)
		{
			// Each extension's refs hold renderer ids, and the result is the union of those
			// renderers, one per id, sorted by name.
			foreach(string renderer_ref in item.refs)
			{
				gvRenderer renderer=mTableRenderers[renderer_ref];
				if (renderer != null)
				{
					retRenderers[renderer_ref]=renderer;
				}
			}
		}
		return new System.Collections.Generic.List<gvRenderer>(retRenderers.Values).OrderBy(p => p.name);
	}

	/// <summary>
	/// given a selected group of vendors in an item array
	/// we can build renderer list aka driver list
	/// </summary>
	/// <param name="pattern"></param>
	/// <returns></returns>
	public System.Linq.IOrderedEnumerable<gvRenderer> SelectRenderersFromVendors(System.Collections.IList addedItems,string pattern)
    {
	    //'pattern' filter is applied here , to select a subset
	    //of renderers that exports extension that match the pattern

	    Dictionary<string,gvRenderer> retRenderers=new Dictionary<string,gvRenderer>();
  	    // Renderers are keyed by name, so several builds of one renderer collapse to the last one
  	    // met in the vendor's list.
  	    foreach (gvVendor vendor in addedItems)
		{
			List<gvRenderer>renderers=mVendorToRenderers[vendor.name];
	        foreach(gvRenderer item in renderers)
			{
		     if(MatchOs(item.os) && MatchPattern(item.name,pattern))
			     retRenderers[item.name]=item;		
			}
		}
 

		return new System.Collections.Generic.List<gvRenderer>(retRenderers.Values).OrderBy(p => p.name); ;
	}

	
	/// <summary>
	/// Searches the filtered Vendors list, which is rebuilt on every call, and returns null when
	/// the vendor is absent or filtered out.
	/// </summary>
	private gvVendor FindVendor(string v)
	{
		foreach (gvVendor item in Vendors)
		{
			if (item.name==v) return item;
		}
		return null;
	}

	private gvRenderer FindRenderer(string v)
	{
		foreach(gvRenderer item in Renderers)
		{
			if(item.name==v) return item;
		}
		return null;
	}

	/// <summary>
	/// one time op
	/// </summary>
	public void BuildDerivatedTables()
	{
		mRendererToExtensions=new Dictionary<string,List<gvExtension>>();
		mRendererToVersion=new Dictionary<string,string>();
		mVendorToRenderers=new Dictionary<string,List<gvRenderer>>();	
		mRenderersToVendor=new Dictionary<string,gvVendor>();
		mTableRenderers   =new Dictionary<string,gvRenderer>();

		// Id-keyed copy of the filtered renderers, used below to resolve extension refs. Refs to
		// ids not in this set are ignored.
		Dictionary<string,gvRenderer> hashRenderers=new Dictionary<string,gvRenderer>();
		foreach (gvRenderer renderer in Renderers)
		{
			string version=renderer.version;
			mTableRenderers[renderer.id]=renderer;
			
			if(!mRenderersToVendor.ContainsKey(renderer.vendor))
				mRenderersToVendor[renderer.vendor]=FindVendor(renderer.vendor);
								
			// Keeps the highest version per id through CompareVersions. For example, "9.18" and
			// "10.2" for one id leave "10.2", where plain string order would keep "9.18".
			if (!mRendererToVersion.ContainsKey(renderer.id))
			{
				mRendererToVersion[renderer.id]=version;
			}
			else//per renderer highest driver number

				mRendererToVersion[renderer.id]=CompareVersions(version,mRendererToVersion[renderer.id])>0?version:mRendererToVersion[renderer.id];

			hashRenderers[renderer.id]=renderer;
			if(!mVendorToRenderers.ContainsKey(renderer.vendor))
			{
			    List<gvRenderer> l=new List<gvRenderer>();
				l.Add(renderer);
				mVendorToRenderers[renderer.vendor]=l;
			}
			else
			mVendorToRenderers[renderer.vendor].Add(renderer);
		}

		//recover parent renderer for extensions
		//will be used to easy renderer selection
		//inserted into Extension , a vector attribute <refs> =
		//vector(<ref>);
		foreach (gvExtension ext in Extensions)
		{
			// Each ref id links the extension back to its renderer, which builds the list that
			// SelectExtensionsFromRenderers reads.
			foreach(string renderer_ref in ext.refs)
			{
				if(hashRenderers.ContainsKey(renderer_ref))
				{
					gvRenderer renderer=hashRenderers[renderer_ref];
					if(!mRendererToExtensions.ContainsKey(renderer.id))
					{
						  var v=new List<gvExtension>();
						v.Add(ext);
						mRendererToExtensions[renderer.id]=v;
					}
					else
						mRendererToExtensions[renderer.id].Add(ext);
				}
			}
		}


	}
	
	public string GetVendorFromExtension(string value)
	{
		if(value==null) return "";


		// The native function returns a pointer to an ANSI string, which is read here into a
		// managed string.
		return Marshal.PtrToStringAnsi(Win32.gvGetVendorFromExtension(value));
	}	
	
	/// <summary>
	/// A null or unrecognized OS maps to the Win32 icon. Names are matched exactly, except iOS,
	/// which matches as a substring, so "iOS 9" also counts.
	/// </summary>
	public int GetOsIcon(string value)
	{
		if(value == null) return (int)Win32.eiIcons.eiaWin32;
		if(value == "Mac") return (int)Win32.eiIcons.eiaMac;
		if(value == "Android") return (int)Win32.eiIcons.eiaAndroid;
		if(value == "Linux") return (int)Win32.eiIcons.eiaLinux;
		if(value == "Be") return (int)Win32.eiIcons.eiaBe;
		if(value.Contains("iOS")) return (int)Win32.eiIcons.eiaiOS;
		return (int)Win32.eiIcons.eiaWin32;
	}


	public int GetVendorImageIcon(string szVendor,string szRenderer)
	{
		int iIcon=0;

		// Renderers whose name starts with "AMD" take the AMD icon whatever vendor string they
		// report, and the cache is then keyed by "AMD".
		if(szRenderer!=null && szRenderer.StartsWith("AMD")) 
			szVendor="AMD";

		if(!hVendorImageIcon.ContainsKey(szVendor))
		{
		 iIcon=Win32.gvGetVendorImageIcon(szVendor);

		 hVendorImageIcon[szVendor]=iIcon;
		}else
		  iIcon=hVendorImageIcon[szVendor];
		return iIcon;

	}
	/// <summary>
	/// Uses the same caching as GetVendorImageIcon, in a separate table and without the
	/// renderer-name override.
	/// </summary>
	public int GetExtImageIcon(string szVendor)
	{
		int iIcon=0;

		if(!hVendorExtIcon.ContainsKey(szVendor))
		{
		 iIcon=Win32.gvGetExtImageIcon(szVendor);

		 hVendorExtIcon[szVendor]=iIcon;
		}else
		  iIcon=hVendorExtIcon[szVendor];
		return iIcon;

	}


	public gvDatabase(string path) : base()
	{
		FilePath = path;
		m_Document = new XmlDocument();
		// A missing file yields an in-memory document with version "1", a last-updated stamp, and
		// empty extensions and renderers children. Nothing is written to disk here.
		if (!System.IO.File.Exists(FilePath))
		{

			XmlElement root = m_Document.CreateElement(ROOT_NAME);
			XmlAttribute version=m_Document.CreateAttribute("version");
			XmlAttribute last_updated = m_Document.CreateAttribute("last-updated");

			version.Value="1";
			last_updated.Value = System.DateTime.Now.ToString();

			root.Attributes.Append(version);
			root.Attributes.Append(last_updated);

			XmlElement renderers = m_Document.CreateElement("renderers");
			XmlElement extensions= m_Document.CreateElement("extensions");

			root.AppendChild(extensions);
			root.AppendChild(renderers);

			m_Document.AppendChild(root);
		}else
		  m_Document.Load(FilePath);
	}

	/// <summary>
	/// An empty OS filter accepts every value. Otherwise the match is exact and case-sensitive, so
	/// "linux" does not pass a "Linux" filter.
	/// </summary>
	public bool MatchOs(string os)
	{
		if (this.FilterOperatingSystem.Length <= 0)
			return true;
		else
			return (os == FilterOperatingSystem);
	}

	public IOrderedEnumerable<gvVendor> Vendors
	{
		// Builds one gvVendor per distinct trimmed vendor string among renderers that pass the OS
		// filter. Because Renderers also applies FilterExpression to renderer names, a vendor
		// appears only when one of its renderer names and its vendor name both contain the
		// pattern.
		get
		{
			//renderers
			Dictionary<string,gvRenderer> vendors=new Dictionary<string,gvRenderer>();
			//only one renderer for this vendors : is the renderer that we are looking for
         	foreach (gvRenderer r in Renderers)
			{
				//user filter device equal value for os filter
				if (MatchOs(r.os))
				   vendors[r.vendor.Trim()]=r;
			}

			List<gvVendor> retVendors=new List<gvVendor>();

			// make sure there are renderers for this vendors
			//which matches the filter
         	foreach (gvRenderer r in vendors.Values)
			{
				if ((MatchPattern(r.vendor,this.FilterExpression)))
				   retVendors.Add(new gvVendor(this,r.vendor));
			}

			return retVendors.OrderBy(p => p.name);
		}

	}

	private bool MatchPattern(string value,string pattern)
	{
		// Case-sensitive substring test, so "ARB" matches "GL_ARB_multitexture" but "arb" does
		// not. A null or empty pattern matches everything.
		if(pattern==null || pattern.Length==0) return true;
		return value.Contains(pattern);
	}

	/// <summary>
	/// filtered extensions according to FilterExpression and FilterOperatingSystem(applied at rendererlist level)
	/// </summary>
	public IOrderedEnumerable<gvExtension> Extensions
	{
		get
		{
            List<gvExtension> retExtensions=new List<gvExtension>();
			// The extensions element is walked again on every access, so reading this property
			// inside a loop repeats the whole parse.
			foreach (XmlNode n in this.SelectNodes("glview/extensions/ext"))
			{
				gvExtension ext=new gvExtension(this,n);
				if(MatchPattern(ext.name,this.FilterExpression))
				   retExtensions.Add(ext);
			}
			return retExtensions.OrderBy(p => p.name);
		}
		

	}

	/// <summary>
	/// list the renderer , driver and capabilities values by OS
	/// </summary>
	public IOrderedEnumerable<gvRenderer> Renderers
	{
	get
		{
		  List<gvRenderer> retRenderers=new List<gvRenderer>();
		// Each access walks the renderers element again and keeps only renderers whose OS and name
		// pass both filters.
		foreach (XmlNode n in this.SelectNodes("glview/renderers/renderer"))
		{
			gvRenderer renderer=new gvRenderer(this,n);
			if(MatchOs(renderer.os)&&MatchPattern(renderer.name,this.FilterExpression))
				retRenderers.Add(renderer);
		}
		return retRenderers.OrderBy(p => p.name);
		}
	}


	public  string FilterExpression {get ;set;}= "";
	public string FilterOperatingSystem {get ;set;}= "";

	/// <summary>
	/// some GL vendor dont export alias , but lazy programmers wanted them with Ex
	/// the lack is here filled with this routine
	/// </summary>
	/// <param name="xExt"></param>
	/// <param name="szA"></param>
	public void FixAlias(XmlNode xExt,string szA)
	{
		// Rewrites the second underscore-separated segment, so "GL_EXT_foo_bar" with szA "ARB"
		// gives "GL_ARB_foo_bar". The alias is recorded only when that rewritten extension exists
		// and differs from the current name.
		string szCurrent=xExt.Attributes["name"].Value;
		string[] split=szCurrent.Split('_');
		string szResult=split[0]+"_"+szA;
	
	         for (int i=2;i<split.Length;i++)
	              szResult+="_"+split[i];

		if(SelectSingleNode("glview/extensions/ext[@name=\""+szResult+"\"]")!=null)
        if(szResult!=szCurrent)
            {
			XmlAttribute xAlias=xExt.Attributes["alias"];
			if(xAlias==null)
			{
				xAlias=m_Document.CreateAttribute("alias");
				xExt.Attributes.Append(xAlias);
			}
			// An alias that already has a value is kept, so the first matching alias wins.
			if(xAlias.Value==""){xAlias.Value=szResult;}
			}

	}
	/// <summary>
	/// Adds a bare ext element with no renderer refs, and returns false with no change when the
	/// name already exists.
	/// </summary>
	public bool AddExtension(string extension)
	{
		XmlNode ext;

		if (this.SelectSingleNode("glview/extensions/ext[@name=\"" + extension + "\"]") == null)
		{
			ext = m_Document.CreateElement("ext");
			XmlAttribute name = m_Document.CreateAttribute("name");
			name.Value = extension;

			ext.Attributes.Append(name);

			m_Document.SelectSingleNode("glview/extensions").AppendChild(ext);

			return true;
		}
		return false;
	}
	
	public string AddRenderer(string value,string szDeviceId,string szVendor,string szVersion,string szOS,DateTime t)
	{
		XmlNode root = m_Document.SelectSingleNode(ROOT_NAME);
		if (root.SelectSingleNode("renderers") == null)
		{
			XmlElement  renderers= m_Document.CreateElement("renderers");
			root.AppendChild(renderers);
		}

		root = m_Document.SelectSingleNode("glview/renderers");
		// Lookup is by id attribute when a device id is given, otherwise by the display name.
		XmlNodeList nList=root.SelectNodes(szDeviceId!=null ? "renderer[@id=\"" + szDeviceId + "\"]" : "renderer[@name=\"" + value + "\"]");
		
		//seek for previous summary record for this driver build
		bool newVersion=false;
		// If a renderer with the same key and version is already present, the call returns null
		// and changes nothing. Any other version of it, or a new key, appends a fresh renderer
		// element, so one id can own several version records.
		if (nList.Count > 0)
		{
			foreach (XmlNode item in nList)
		{
			if (item.Attributes["version"].Value == szVersion)
			return null;
		}
		newVersion=true;
		}

		bool added = !(nList.Count > 0);

			  XmlElement renderer= m_Document.CreateElement("renderer");

		  XmlAttribute vendor=m_Document.CreateAttribute("vendor");
		  XmlAttribute name=m_Document.CreateAttribute("name");
		  XmlAttribute version=m_Document.CreateAttribute("version");
		  XmlAttribute os=m_Document.CreateAttribute("os");
		  XmlAttribute id=m_Document.CreateAttribute("id");



		  // Without a device id, the id is the renderer count plus one, so three existing
		  // renderers give "4".
		  if (szDeviceId == null) szDeviceId = (root.SelectNodes("renderer").Count + 1).ToString();
		 
		  name.Value = value;
		  vendor.Value = szVendor;
		  version.Value = szVersion;
		  os.Value = szOS;
		  id.Value = szDeviceId;



		  renderer.Attributes.Append(vendor);
		renderer.Attributes.Append(name);
		renderer.Attributes.Append(version);
		renderer.Attributes.Append(os);
		renderer.Attributes.Append(id);


		root.AppendChild(renderer);
		if(added  || newVersion) return szDeviceId;
		else return null;
	}
	public void AddExtension(string value, string rendererId, DateTime t)
	{
		// Creates the extensions container and the named ext when they are missing, then adds a
		// ref for the renderer id unless one already exists, so repeated calls for the same pair
		// add nothing.
		XmlNode root = m_Document.SelectSingleNode(ROOT_NAME);
		 
		if (root.SelectSingleNode("extensions") == null)
		{
			XmlElement extensions= m_Document.CreateElement("extensions");
			root.AppendChild(extensions);
		}
		root = m_Document.SelectSingleNode("glview/extensions");
		XmlNode ext = root.SelectSingleNode("ext[@name=\"" + value + "\"]");
		
		if (ext == null)
		{


			 ext = m_Document.CreateElement("ext");

			XmlAttribute name = m_Document.CreateAttribute("name");
			name.Value = value;
			ext.Attributes.Append(name);
				

			root.AppendChild(ext);
		}

			XmlNode renderer = ext.SelectSingleNode("ref[@id=\"" + rendererId + "\"]");
		if (renderer != null)
			return;
		else
		{


			XmlAttribute id=m_Document.CreateAttribute("id");
			id.Value=rendererId;
		   renderer= m_Document.CreateElement("ref");


			renderer.Attributes.Append(id);

			ext.AppendChild(renderer);
		}
	}


	//returns the higher driver build number available for a given vendor
	//actually user dont firstly select renderer , we just select for him the *best available* 
	public string  GetHighestDriver(string value)
	{
		List<string>l=new List<string>();
		// Queries the XML directly by name, so neither FilterExpression nor FilterOperatingSystem
		// limits which versions are considered.
		XmlNodeList nList = m_Document.SelectNodes("glview/renderers/renderer[@name=\"" + value + "\"]");
		foreach (XmlNode n in nList)
		{
			l.Add(n.Attributes["version"].Value);
		}

		if (l.Count == 0)
			return "";

		// Numeric sort of the version parts, so 10.x is above 9.x; empty string when no renderer
		// has that name.
		l.Sort(CompareVersions);
		return l[l.Count-1];
	}

	/// <summary>
	/// Compares two versions part by part, split at dots and spaces: numerically where both parts
	/// are numbers, else ordinally.
	/// </summary>
	private static int CompareVersions(string a,string b)
	{
		// For example, "10.2" against "9.5" is positive since 10 > 9, and "1.2" against "1.2.1" is
		// negative because the shorter list ends first with equal parts.
		string[] x=a.Split('.',' '), y=b.Split('.',' ');
		for (int i=0;i<Math.Min(x.Length,y.Length);i++)
		{
			int c=int.TryParse(x[i],out int n) && int.TryParse(y[i],out int m) ? n.CompareTo(m) : string.CompareOrdinal(x[i],y[i]);
			if(c!=0) return c;
		}
		return x.Length.CompareTo(y.Length);
	}

/// <summary>
/// Returns the whole document serialized as XML markup.
/// </summary>
public string GetInnerXml(){ return m_Document.InnerXml;}

}
}
