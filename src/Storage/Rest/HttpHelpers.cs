namespace Storage.Rest
{
    using System;
    using System.Xml;

    public static class HttpHelpers
    {
        public static string GetNodeStringValue(XmlNode node)
        {
            return node.InnerText;
        }

        public static DateTime GetDateTime(string value)
        {
            // Accepts xsd:dateTime text and converts it to local time. Other formats throw
            // FormatException.
            return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Local);
        }
    }
}
