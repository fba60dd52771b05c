using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Loads arrays of typed records from XML text assets under Resources/XML.
/// </summary>
public static class XMLManager {

    public static T[] DeserializeArray<T>(string typeName, string fileName) {
        //first we declare the text asset to look for
        TextAsset _textAsset = (TextAsset)Resources.Load("XML/" + fileName);  
        //Then we use the new get elements function I built to add the found elements to the return array
        T[] returnArray = GetElements<T>(_textAsset, fileName, typeName);
        return returnArray; //return the returned array to the function that called it (in this case it is a value food)
    }


    //create a generic get elements
    public static T[] GetElements<T>(TextAsset textAsset, string containerName, string elementName) {
        XmlDocument document = new XmlDocument();
        // A null resolver stops the parser fetching external entities or DTDs.
        document.XmlResolver = null;
        document.LoadXml(textAsset.text); //load the document we just sent in, in this case it is the food data xml file
        // Only direct children of the root element are searched; a missing container makes root
        // null.
        XmlNode root = document.DocumentElement.SelectSingleNode(containerName); //search the document for the food container 
        List<T> returnArray = new List<T>();
        //set a nested for each loop to find each individual element 
        foreach (XmlElement node in root.SelectNodes(elementName))
        {
            //assign a string for each individual element in the xml using the DeserializeObject function we will create below
            string elementString = node.OuterXml;
            //create a return value of that type
            T returnedValue = DeserializeObject<T>(elementString);
            //add that value into the regular array
            returnArray.Add(returnedValue);
        }
        return returnArray.ToArray();
    }

    /// <summary>
    /// Each element's OuterXml is parsed alone, so its tag must match the name XmlSerializer
    /// expects for T.
    /// </summary>
    public static T DeserializeObject<T>(string xml) {
        T returnValue;
        var serializer = new XmlSerializer(typeof(T));
        var reader = new StringReader(xml);
        returnValue = (T)serializer.Deserialize(reader);
        reader.Close();
        return returnValue;
    }
}
