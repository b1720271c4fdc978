using System.Collections.Generic;

namespace SD
{
    //  ResultMsg for errors, infos and warings during create, firing of packages and downloads of templates/documents
    public class ResultMsg {
        /// <summary>
        /// The values match the numeric message types returned by GetPackageResultMessageType: 1
        /// error, 2 warning, 3 info.
        /// </summary>
        public enum TypeEnum { ERROR = 1, WARNING = 2, INFO = 3 };
        /// <summary>
        /// Casting an int outside 1 to 3 still compiles and yields an unnamed value.
        /// </summary>
        public TypeEnum MsgType { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
    }
    //  ApiResult for holding download/package info, id and general return values
    public class ApiResult
    {
        /// <summary>
        /// Neither property is initialised, so both start as null.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Null until assigned; check before iterating.
        /// </summary>
        public List<ResultMsg> Messages { get; set; }
    }
}
