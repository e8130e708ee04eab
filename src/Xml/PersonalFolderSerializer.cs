using System;
using System.IO;
using System.Xml.Serialization;
using Talmevel.SessionUpload;

namespace Talmevel.Xml
{
    public class PersonalFolderSerializer : IPersonalFolderSerializer
    {
        /// <summary>
        /// Reads the SOAP reply of GetPersonalFolderForUser. A reply without an Id (or in other
        /// namespaces, which leaves the members null) gives <see cref="Guid.Empty"/>.
        /// </summary>
        public Guid GetPersonalFolderIdFromXml(string personalFolderXml)
        {
            var serializer = new XmlSerializer(typeof(GetPersonalFolderSoapResponse));
            GetPersonalFolderSoapResponse response;
            using (var reader = new StringReader(personalFolderXml))
            {
                response = (GetPersonalFolderSoapResponse)serializer.Deserialize(reader);
            }

            var folderId = response?.Body?.Response?.Result?.FolderId;
            return string.IsNullOrWhiteSpace(folderId) ? Guid.Empty : new Guid(folderId);
        }
    }
}
