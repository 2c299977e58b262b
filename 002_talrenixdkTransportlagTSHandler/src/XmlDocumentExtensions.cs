/*
 * Converts between the two .NET XML object models by passing one through a reader into the other,
 * without writing XML text in between.
 */
using System.Xml;
using System.Xml.Linq;

namespace talrenix.dk.Transportlag.TSHandler
{
	public static class XmlDocumentExtensions
	{
		//------------------------------------------------------------------------------------------------------------
		public static XDocument ToXDocument(this XmlDocument xmlDocument)
		{
			using (XmlNodeReader nodeReader = new XmlNodeReader(xmlDocument))
			{
				// MoveToContent skips the XML declaration and any leading comments or processing
				// instructions, so these are not carried into the XDocument.
				nodeReader.MoveToContent();
				return XDocument.Load(nodeReader);
			}
		}

		//------------------------------------------------------------------------------------------------------------
		public static XmlDocument ToXmlDocument(this XDocument xDocument)
		{
			XmlDocument xmlDocument = new XmlDocument();
			using (XmlReader xmlReader = xDocument.CreateReader())
			{
				xmlDocument.Load(xmlReader);
			}
			return xmlDocument;
		}
	}
}
