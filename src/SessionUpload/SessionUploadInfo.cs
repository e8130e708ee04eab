/*
 * Carries a session upload's state between client and REST service as JSON. The runner sets State
 * and reads SessionId, polling until the server returns a non-null value.
 */
using System;
using System.Runtime.Serialization;

namespace Talmevel.SessionUpload
{
    [DataContract]
    public class SessionUploadInfo
    {
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public Guid ID;

        [DataMember]
        public Guid FolderId { get; set; }

        [DataMember]
        public Guid? SessionId { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string UploadTarget { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public SessionUploadStatus State { get; set; }
    }
}
