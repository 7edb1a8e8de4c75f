/*
 * Provides XmlElement extension helpers for loading a file's root element and reading child
 * elements and attributes. The typed attribute readers return a default when the attribute is
 * missing or cannot be parsed. Between StartRememberingRequestedAttributeNames and
 * GetRememberedRequestedAttributeNames, each name asked for by the typed readers is recorded once
 * in a shared static list. That list can then be compared with ZenmevelGetAllAttributeNames. Both
 * static lists are reused across calls, so returned lists change on later calls.
 */
using System;
using System.Xml;
using System.Collections.Generic;

public static class ZenmevelXML
{
    private static readonly List<string> tempList_ZenmevelGetAllAttributeNames = new List<string>();
    private static readonly List<string> tempList_StartRememberingRequestedAttributeNames = new List<string>();

    public static XmlElement ZenmevelLoadRootElement(string Filepath)
    {
        // A null or empty path returns null without logging anything.
        if ( Filepath == null || Filepath.Equals( string.Empty ) ) return null;

        XmlDocument doc = null;
        XmlElement rootElement = null;
        try
        {
            doc = new XmlDocument();
            // With no resolver, the document does not fetch external resources such as DTDs or
            // external entities while loading.
            doc.XmlResolver = null;
            doc.Load(Filepath);
            rootElement = doc.DocumentElement;
        }
        catch (Exception e )
        {
            // Any load or parse failure is logged and turned into null, so callers must check for
            // null instead of catching exceptions.
            ZenmevelDebugging.ZenmevelDebugLog("ZenmevelXML::ZenmevelLoadRootElement(), error opening file " + Filepath + ":" + e.ToString(),
                Verbosity.Displayed);
            return null;
        }

        // A missing root is treated the same as a load failure: it is logged and null is returned.
        if ( rootElement == null )
        {
            ZenmevelDebugging.ZenmevelDebugLog("ZenmevelXML::ZenmevelLoadRootElement(), Missing root xml element in file " + Filepath,
                Verbosity.Displayed);
            return null;
        }

        return rootElement;
    }

    /// <summary>
    /// Only element children are considered; comment and text nodes among the children are
    /// skipped.
    /// </summary>
    public static List<XmlElement> ZenmevelGetChildrenOfType(this XmlElement Element, string Type)
    {
        List<XmlElement> result = new List<XmlElement>();
        if (Element.ChildNodes == null)
            return result;

        foreach (XmlNode node in Element.ChildNodes)
        {
            XmlElement childNode = node as XmlElement;
            if (childNode != null && childNode.Name == Type)
                result.Add(childNode);
        }
        return result;
    }

    /// <summary>
    /// Returns every element child in document order, whatever its name, in a new list on each
    /// call.
    /// </summary>
    public static List<XmlElement> ZenmevelGetChildren(this XmlElement Element)
    {
        List<XmlElement> result = new List<XmlElement>();

        foreach (XmlNode childNode in Element.ChildNodes )
        {
            if (childNode is XmlElement)
                result.Add((XmlElement)childNode);
        }
        return result;
    }

    //Attribute reading
    public static bool ZenmevelGetAttributeAsBool(this XmlElement Element, string AttributeName)
    {
        return Element.ZenmevelGetAttributeAsBool(AttributeName, false);
    }
    /// <summary>
    /// The match is exact and case-sensitive. "True", "1" or an empty value all give DefaultValue.
    /// </summary>
    public static bool ZenmevelGetAttributeAsBool(this XmlElement Element, string AttributeName, bool DefaultValue)
    {
        // The name is recorded before checking whether it exists, so attributes that are requested
        // but missing are remembered too.
        if (rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains(AttributeName))
        {
            tempList_StartRememberingRequestedAttributeNames.Add(AttributeName);
        }

        if (Element.HasAttribute(AttributeName))
        {
            if (Element.GetAttribute(AttributeName).Equals("false"))
            {
                return false;
            }
            else if (Element.GetAttribute(AttributeName).Equals("true"))
            {
                return true;
            }
        }
        return DefaultValue;
    }
    public static string ZenmevelGetAttributeAsString(this XmlElement Element, string AttributeName)
    {
        return Element.ZenmevelGetAttributeAsString(AttributeName, string.Empty);
    }
    public static string ZenmevelGetAttributeAsString(this XmlElement Element, string AttributeName, string DefaultValue)
    {
        if (rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains(AttributeName))
        {
            tempList_StartRememberingRequestedAttributeNames.Add(AttributeName);
        }

        // A present but empty attribute returns "" rather than DefaultValue.
        if (Element.HasAttribute(AttributeName))
            return Element.GetAttribute(AttributeName);
        return DefaultValue;
    }
    public static int ZenmevelGetAttributeAsInt(this XmlElement Element, string AttributeName)
    {
        return Element.ZenmevelGetAttributeAsInt(AttributeName, 0);
    }
    public static int ZenmevelGetAttributeAsInt(this XmlElement Element, string AttributeName, int DefaultValue)
    {
        if (rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains(AttributeName))
        {
            tempList_StartRememberingRequestedAttributeNames.Add(AttributeName);
        }

        if (Element.HasAttribute(AttributeName))
        {
            int result;
            // Values that int.TryParse rejects, such as "12.5" or "abc", fall back to
            // DefaultValue.
            if (int.TryParse(Element.GetAttribute(AttributeName), out result))
                return result;
        }
        return DefaultValue;
    }

    public static T ZenmevelGetAttributeAsEnum<T>(this XmlElement Element, string AttributeName)
    {
        return Element.ZenmevelGetAttributeAsEnum<T>(AttributeName, default(T));
    }
    public static T ZenmevelGetAttributeAsEnum<T>(this XmlElement Element, string AttributeName, T DefaultValue)
    {
        if (rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains(AttributeName))
        {
            tempList_StartRememberingRequestedAttributeNames.Add(AttributeName);
        }

        if (Element.HasAttribute(AttributeName))
        {
            try
            { //According to http://msdn.microsoft.com/en-us/library/system.enum.parse.aspx , Enum.Parse will accept both "RED,GREEN" or 3 (if 1,2 and 4 are valid colors)
                // Parsing ignores case, so "red" matches a member named Red. A failure shows an
                // in-game message, logs it, and returns DefaultValue.
                return (T)Enum.Parse(typeof(T), Element.GetAttribute(AttributeName), true);
            }
            catch
            {
                ZenmevelGUIManager.Instance.AddLocalMessage("Unknown " + typeof(T) + " '" + AttributeName + "'", ColorMath.LightRed);
                ZenmevelDebugging.ZenmevelDebugLog("Unknown " + typeof(T) + " '" + AttributeName + "'", Verbosity.Displayed);
                return DefaultValue;
            }
        }
        return DefaultValue;
    }


    /// <summary>
    /// NOTE: This method is not thread-safe.  If you expect to have multiple threads calling it, ensure you set up a lock around it
    /// </summary>
    public static List<string> ZenmevelGetAllAttributeNames(this XmlElement Element)
    {
        // The returned list is the shared static one. The next call clears it, so callers must
        // copy it if they need to keep it.
        tempList_ZenmevelGetAllAttributeNames.Clear();
        for (int i = 0; i < Element.Attributes.Count; i++)
        {
            tempList_ZenmevelGetAllAttributeNames.Add(Element.Attributes[i].Name);
        }

        return tempList_ZenmevelGetAllAttributeNames;
    }

    static bool rememberingRequestedAttributeNames = false;
    public static void StartRememberingRequestedAttributeNames()
    {
        // This clears names left from an earlier session before recording starts again.
        tempList_StartRememberingRequestedAttributeNames.Clear();
        rememberingRequestedAttributeNames = true;
    }
    public static List<string> GetRememberedRequestedAttributeNames()
    {
        // Recording stops, and the shared list itself is returned. It stays as it is until the
        // next Start call clears it.
        rememberingRequestedAttributeNames = false;
        return tempList_StartRememberingRequestedAttributeNames;
    }

}
