/*
 * Turns connector outcomes into user-facing messages. Each result carries a
 * ConnectorOperationResultID, and ToErrorMsg maps that ID through its Description attribute, or
 * its enum name, to a string in the resource table. Subclasses fix the ID for common outcomes and
 * add details such as the conflicting user or the checked-out document's id.
 */
using System;
using System.Text;
using HPTrimConnectorCore.Properties;
using System.Reflection;
using System.ComponentModel;

namespace HPTrimConnectorCore
{
    public static class EnumExtensions
    {
        public static string GetDescription<T>(this T enumerationValue) where T : struct
        {
            Type type = enumerationValue.GetType();
            // The struct constraint also admits non-enum value types such as int, so the check
            // happens at runtime; for example, 5.GetDescription() throws.
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            //Tries to find a DescriptionAttribute for a potential friendly name
            //for the enum
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
            // The lookup uses the value's name, so an undefined number such as 7, or a combined
            // flags value such as "A, B", finds no member and falls through to ToString.
            if (memberInfo != null && memberInfo.Length > 0)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                // Only the first DescriptionAttribute is used, and inherited attributes are not
                // searched.
                if (attrs != null && attrs.Length > 0)
                {
                    //Pull out the description value
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            //If we have no description attribute, just return the ToString of the enum
            return enumerationValue.ToString();
        }
    }

    public class ConnectorOperationResult
    {
        public virtual string ToErrorMsg()
        {
            // The description serves as the resource key; ResourceManager.GetString returns null
            // when no resource has that name.
            string resourceId = ID.GetDescription();
            if (!string.IsNullOrEmpty(resourceId))
                return
                    Resources.ResourceManager.GetString(resourceId);
            else
                return ID.ToString();
        }
        /// <summary>
        /// Both tests read only ID; Message and subclass fields do not affect them.
        /// </summary>
        public bool IsOK { get { return ID == ConnectorOperationResultID.OK; } }
        public bool IsCanceled { get { return ID == ConnectorOperationResultID.Canceled; } }
        public ConnectorOperationResultID ID { get; protected set; }
        public string Message { get; set; }

        public ConnectorOperationResult(ConnectorOperationResultID id, string message = "")
        { ID = id; Message = message; }
    }

    public class COR_OK : ConnectorOperationResult
    { public COR_OK() : base(ConnectorOperationResultID.OK, "OK") { } }

    public class COR_Canceled : ConnectorOperationResult
    { public COR_Canceled() : base(ConnectorOperationResultID.Canceled, "Canceled") { } }

    public class COR_GeneralError : ConnectorOperationResult
    { public COR_GeneralError(ConnectorOperationResultID id, string message = "") : base(id, message) { } }

    public class COR_CheckedOutByOtherUser : ConnectorOperationResult
    {
        public COR_CheckedOutByOtherUser(string userId, string message = "")
            : base(ConnectorOperationResultID.CheckOutConflict, message) { UserId = userId; }

        public string UserId { get; set; }
    }
    public class COR_NoOverWriteCheckedOutBySameUser : ConnectorOperationResult
    {
        /// <summary>
        /// Names the already checked-out copy by the same unique id used as the connector's
        /// document key.
        /// </summary>
        public COR_NoOverWriteCheckedOutBySameUser(string docUniqId, string message = "")
            : base(ConnectorOperationResultID.CheckOutBySameUser, message) { CheckedOutDocUniqId = docUniqId; }

        public string CheckedOutDocUniqId { get; set; }
    }
}
