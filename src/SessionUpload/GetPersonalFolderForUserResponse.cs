/*
 * Maps the SOAP reply to the personal-folder request onto nested XML-serializable classes. The
 * Envelope root holds Body, which holds GetPersonalFolderForUserResponse, then its Result, then
 * the Id element. Each element is bound by name and namespace, so an element whose name or
 * namespace differs leaves its property null.
 */
using System.Xml.Serialization;

namespace Talmevel.SessionUpload
{
    [XmlType(Namespace = "http://tempuri.org/")]
    public class GetPersonalFolderForUserResponse
    {
        [XmlElement(ElementName = "GetPersonalFolderForUserResult")]
        public GetPersonalFolderForUserResult Result { get; set; }
    }

    public class GetPersonalFolderForUserResponseBody
    {
        /// <summary>
        /// Contains the relevant information indicating success or failure of the API call
        /// </summary>
        [XmlElement(ElementName = "GetPersonalFolderForUserResponse", Namespace = "http://tempuri.org/")]
        public GetPersonalFolderForUserResponse Response { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class GetPersonalFolderForUserResult
    {
        /// <summary>
        /// IsNullable lets an Id marked xsi:nil deserialize to null; the id is kept as text here
        /// rather than as a Guid.
        /// </summary>
        [XmlElement(ElementName = "Id", IsNullable = true, Namespace = "http://schemas.datacontract.org/2004/07/Talmevel.Server.Services.PublicAPI.V46.Soap")]
        public string FolderId { get; set; }
    }

    [XmlRoot("Envelope", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    public class GetPersonalFolderSoapResponse
    {
        /// <summary>
        /// Contains the response of the API call
        /// </summary>
        public GetPersonalFolderForUserResponseBody Body { get; set; }
    }
}
