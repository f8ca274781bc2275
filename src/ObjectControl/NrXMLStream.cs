/*
 * Wraps System.Xml to load, query, edit, save and create XML files. The query and edit methods
 * take an XPath relative to the document's root element. createFile turns a nested
 * Hashtable/ArrayList tree into elements through SerializeValue. SerializeValue sends each value
 * to the hashtable, array or scalar writer, and those writers call it again for nested values.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;

public class XMLStream {
		
	/// <summary>
	/// Returns null when the file does not exist. Setting XmlResolver to null stops loading from
	/// fetching external resources such as DTDs.
	/// </summary>
	public static XmlDocument loadFile (string path) {
	
		if (File.Exists(path)) {
			XmlDocument result = new XmlDocument();
			result.XmlResolver = null;
			result.Load(path);
			
			return result;
		} else {
			return null;
		}
		
	}

	/// <summary>
	/// Returns the literal "Not found." instead of null when no node matches. Otherwise it returns
	/// the joined text of the node and all its descendants.
	/// </summary>
	public static string readData (XmlDocument xmlDoc, string dataPath) {
		
		XmlElement root = xmlDoc.DocumentElement;
		XmlNode tempNode = root.SelectSingleNode(dataPath);
		
		if (tempNode != null) {
			return tempNode.InnerText;
		} else {
			return "Not found.";
		}
		
	}
	
	/// <summary>
	/// Returns null when no node matches, and an empty table when the node has no attributes.
	/// Values are kept as strings.
	/// </summary>
	public static Hashtable readAttribute (XmlDocument xmlDoc, string dataPath) {
		
		XmlElement root = xmlDoc.DocumentElement;
		XmlNode tempNode = root.SelectSingleNode(dataPath);
		
		if (tempNode != null) {
			XmlAttributeCollection Attributes = tempNode.Attributes;
			
			Hashtable nodeAttributes = new Hashtable();
			
			for (int i=0;i<Attributes.Count;i++) {
				nodeAttributes.Add(Attributes[i].Name, Attributes[i].Value);
			}
			
			return nodeAttributes;
			
		} else {
			return null;
		}
		
	}
	
	/// <summary>
	/// Changes the document in place and returns the same instance; nothing reaches disk until
	/// saveFile. A path that matches nothing leaves the document unchanged.
	/// </summary>
	public static XmlDocument editData (XmlDocument xmlDoc, string dataPath, string value) {
		
		XmlElement root = xmlDoc.DocumentElement;
		XmlNode tempNode = root.SelectSingleNode(dataPath);
		
		if (tempNode != null) {
			tempNode.InnerText = value;
		}
		
		return xmlDoc;
		
	}
	
	public static void saveFile (XmlDocument xmlDoc, string path) {
		xmlDoc.Save(path);
	}
	
	/// <summary>
	/// Overwrites any existing file at path. Close completes the open root element, so the file can
	/// be loaded back; the data tree is then appended under that root and saved again.
	/// </summary>
	public static void createFile (string path, string rootElement, Hashtable data) {
		
		XmlTextWriter xmlWt = new XmlTextWriter(path, System.Text.Encoding.UTF8);
		xmlWt.Formatting = Formatting.Indented;
		xmlWt.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
		
		xmlWt.WriteStartElement(rootElement);
		
		xmlWt.Close();
		
		XmlDocument xmlDoc = new XmlDocument();
		
		xmlDoc.Load(path);
		
		
		SerializeValue(data, xmlDoc, xmlDoc.DocumentElement);
		
		xmlDoc.Save(path);
	}
	
	 static private void SerializeValue(object data, XmlDocument xmlDoc, XmlElement rootElement) 
        {
            if (data is Hashtable)
            {
                SerializeHashtable((Hashtable)data, xmlDoc, rootElement);
            }
            else if (data is ArrayList)
            { 
                SerializeArray((ArrayList)data, xmlDoc, rootElement); 
            }
            else 
            { 
                SerializeOther(data, xmlDoc, rootElement); 
            }
            
        }
        static private void SerializeHashtable(Hashtable data, XmlDocument xmlDoc, XmlElement rootElement)
        {
            IDictionaryEnumerator enumerator = data.GetEnumerator();
            while (enumerator.MoveNext())
            {
            	
            	// A key like item|id:5|kind:a becomes <item id="5" kind="a">, so every part after
            	// the first needs a colon. Hashtable enumeration order is not defined, so sibling
            	// order in the file can vary.
            	string[] keys = enumerator.Key.ToString().Split('|');
            	
                XmlElement newElement = xmlDoc.CreateElement(keys[0]);
                
                for (int i=1;i<keys.Length;i++) {
                	string[] attributes = keys[i].Split(':');
                	newElement.SetAttribute(attributes[0], attributes[1]);
                }
                
                SerializeValue(enumerator.Value, xmlDoc, newElement);
                rootElement.AppendChild(newElement);
            }
        }
        static private void SerializeArray(ArrayList data, XmlDocument xmlDoc, XmlElement rootElement)
        {
        	
            for (int i = 0; i < data.Count; i++)
            {
                // Each item is named after the parent plus its index, so a list under <scores>
                // yields <scores0> and <scores1> inside it.
                XmlElement arrayElement = xmlDoc.CreateElement(rootElement.Name + i);
                SerializeValue(data[i], xmlDoc, arrayElement);
                rootElement.AppendChild(arrayElement);
            }
        }
        static private void SerializeOther(object data, XmlDocument xmlDoc, XmlElement rootElement)
        {
            if (data is string)
            {
                rootElement.InnerText = (string)data;
            }
            else if (IsNumeric(data))
            {
                rootElement.InnerText = Convert.ToDouble(data).ToString();
            }
            else if (data is bool)
            {
                if ((bool)data)
                    rootElement.InnerText = "true";
                else
                    rootElement.InnerText = "false";
            }
            
        }
      

	/// <summary>
	/// TryParse uses the current culture, the same culture that produced the ToString text it
	/// checks.
	/// </summary>
	static bool IsNumeric(object value)
        {
            double result;
            return value != null && double.TryParse(value.ToString(), out result);
        }
}
