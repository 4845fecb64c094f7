/*
 * xUnit tests for the custom XML deserializer. One test reads sample documents and checks which
 * elements fill which properties. The other test checks a null reader and a type whose property
 * and array share one element name.
 */
using Alvario.Modules.Language.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Xunit;

namespace Alvario.Modules.Language.Tests
{
    public class CleanMyPCXmlSerializerTests
    {
        /// <summary>
        /// The list property is named Texts, so it can only be filled through its XmlArray name
        /// "Strings".
        /// </summary>
        public class LanguageFile
        {
            public string Name { get; set; }

            [XmlArray("Strings")]
            public List<string> Texts { get; set; }
        }

        /// <summary>
        /// The property Strings and the array mapped to "Strings" claim the same element name.
        /// </summary>
        public class ClashingNames
        {
            public string Strings { get; set; }

            [XmlArray("Strings")]
            public List<string> Texts { get; set; }
        }

        [Fact]
        public void DeserializeFillsPropertiesAndArrayItemsInOrder()
        {
            // The unknown element comes first to show that unmapped elements are skipped without
            // error. The root is Language, not LanguageFile, and it is still accepted.
            const string xml = "<?xml version=\"1.0\"?><Language><Unknown>u</Unknown><Name>English</Name>"
                + "<Strings><string>Scan</string><string>Clean</string></Strings></Language>";

            var file = (LanguageFile)new CleanMyPCXmlSerializer(typeof(LanguageFile))
                .Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Equal("English", file.Name);
            // Items come back in document order.
            Assert.Equal(new[] { "Scan", "Clean" }, file.Texts);

            // An item named like a property sets it from the item's own text.
            file = (LanguageFile)new CleanMyPCXmlSerializer(typeof(LanguageFile))
                .Deserialize(new MemoryStream(Encoding.UTF8.GetBytes("<Language><Strings><Name>Scan</Name></Strings></Language>")));
            Assert.Equal("Scan", file.Name);
        }

        [Fact]
        public void DeserializeErrorPaths()
        {
            // The cast selects the XmlTextReader overload, and a null reader yields null rather
            // than an exception.
            Assert.Null(new CleanMyPCXmlSerializer(typeof(LanguageFile)).Deserialize((XmlTextReader)null));

            var reader = new XmlTextReader(new StringReader("<ClashingNames />"));
            // The element is empty, so the name clash alone is enough to raise the exception.
            Assert.Throws<ArgumentException>(() => new CleanMyPCXmlSerializer(typeof(ClashingNames)).Deserialize(reader));
        }
    }
}
