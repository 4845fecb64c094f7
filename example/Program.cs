// Does the host's part: registers the language module in a Unity container, resolves its
// operation, and reads each language file named on the command line.
using Alvario.Infrastructure.Interfaces;
using Alvario.Modules.Language;
using Alvario.Modules.Language.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Unity;

namespace LanguageHost
{
    /// <summary>
    /// The type the serializer fills: Name from a Name element, and Strings from the items inside a
    /// Strings element.
    /// </summary>
    public class LanguageFile
    {
        public string Name { get; set; }

        [XmlArray("Strings")]
        public List<string> Strings { get; set; }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            IUnityContainer container = new UnityContainer();
            // Registration must come before the Resolve calls below, since the container knows
            // nothing about ILanguageOperation until then.
            new LanguageModule().Register(container);

            ILanguageOperation operation = container.Resolve<ILanguageOperation>();
            // Compares two separate resolves by reference, so it prints True only when the module
            // registers one shared instance.
            Console.WriteLine("Same instance: " + ReferenceEquals(operation, container.Resolve<ILanguageOperation>()));
            Console.WriteLine("Activated: " + operation.CheckActivation());

            // One serializer is built for LanguageFile and reused for every path given.
            var serializer = new CleanMyPCXmlSerializer(typeof(LanguageFile));
            foreach (string path in args)
            {
                // The using block closes each file after it is read, even when Deserialize throws.
                using (Stream stream = File.OpenRead(path))
                {
                    var file = (LanguageFile)serializer.Deserialize(stream);
                    // String.Join throws ArgumentNullException when Strings is null, so every file
                    // must contain a Strings element.
                    Console.WriteLine(file.Name + ": " + String.Join(", ", file.Strings));
                }
            }
        }
    }
}
