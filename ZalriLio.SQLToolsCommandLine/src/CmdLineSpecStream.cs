using System.IO;
using System.Text;

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// Merges together a specific product's XML spec with a common XML spec
    /// </summary>
    public sealed class CmdLineSpecStream : MemoryStream
    {
        /// <summary>
        /// Creates a CmdLineSpecFile object from the <paramref name="specificProductXml"/> stream and then merges
        /// in common SQLToolsCmdLine arguments.
        /// </summary>
        /// <param name="specificProductXml">A stream containing a product-specific command-line spec</param>
        public CmdLineSpecStream(Stream specificProductXml)
            : base(Setup(specificProductXml))
        {
        }

        /// <summary>
        /// Merges a XML spec stream with a commone XML spec stream
        /// </summary>
        /// <param name="xmlSpecStream">the product-specific XML stream</param>
        /// <returns>returns a byte array after the common XML stream has been merged into the product-specific XML stream</returns>
        static byte[] Setup(Stream xmlSpecStream)
        {
            var me = typeof (CmdLineSpecStream);

            using (var specific = new StreamReader(xmlSpecStream))
            {
                // The resource is looked up in the namespace of this type, so the common spec file
                // must be embedded next to it under that name; if it is missing the returned
                // stream is null and the reader below fails.
                var commonResource = me.Assembly.GetManifestResourceStream(me, "SQLToolsCmdLineCommonSpec.xml");
                using (var common = new StreamReader(commonResource))
                {
                    string specificContents = specific.ReadToEnd();
                    string commonContents = common.ReadToEnd();
                    const string placeholder = "<!--##SqlToolsCmdLineCommonSpec##-->";
                    // The common spec is spliced in at the placeholder comment; a product spec
                    // without that comment gets no common arguments, and every occurrence is
                    // replaced.
                    string mergedSpec = specificContents.Replace(placeholder, commonContents);

                    // The merged text is re-encoded as UTF-8 whatever encoding the product spec
                    // was read with, so the XML declaration should not claim another encoding.
                    return Encoding.UTF8.GetBytes(mergedSpec);
                }
            }
        }
    }
}
