/*
 * Describes the outcome of a connector operation as an ID plus a message, with subclasses that fix
 * the ID for common cases. Connector keeps one instance in its static OperationResult, checks IsOK
 * and IsCanceled after each call into Document, and shows ToErrorMsg in an error dialog.
 * ToErrorMsg uses the ID's Description attribute as a resource name to load the localized text.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace ECConnectorCore
{
    /// <summary>
    /// Holds the extension that turns enum values into their Description text.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the member's DescriptionAttribute text, or the value's ToString when there is
        /// none. A value that is not a declared member, such as a combination of flags, finds no
        /// member and also falls back to ToString.
        /// </summary>
        public static string GetDescription<T>(this T enumerationValue) where T: struct
        {
            Type type = enumerationValue.GetType();
            // The struct constraint lets non-enum value types such as int through, so this check
            // rejects them at run time.
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            //Tries to find a DescriptionAttribute for a potential friendly name
            //for the enum
            System.Reflection.MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());

            if (memberInfo!=null && memberInfo.Length > 0)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                    return ((DescriptionAttribute)attrs[0]).Description;
            }
            return enumerationValue.ToString();
        }
    }

    public class ConnectorOperationResult
    {
        public virtual string ToErrorMsg()
        {
            // The description is used as the resource key. An ID with no attribute is looked up by
            // its member name, and a missing key makes GetString return null.
            string resName = EnumExtensions.GetDescription(ID);
            if (!string.IsNullOrEmpty(resName))
            {
               return Properties.Resources.ResourceManager.GetString(resName);
            }
            else
            {
                return ID.ToString();
            }
        }

        public bool IsOK
        {
            get
            {
                return ID == ConnectorOperationResultID.OK;
            }
        }
        public bool IsCanceled
        {
            get
            {
                return ID == ConnectorOperationResultID.Canceled;
            }
        }

        /// <summary>
        /// Only constructors and subclasses set the ID, so IsOK and IsCanceled reflect how the
        /// result was built.
        /// </summary>
        public ConnectorOperationResultID ID { get; protected set; }
        public string Message { get; set; }

        public ConnectorOperationResult(ConnectorOperationResultID id, string message = "")
        {
            ID = id;
            Message = message;
        }
    }

    public class COR_OK : ConnectorOperationResult
    {
        public COR_OK()
            :base(ConnectorOperationResultID.OK, "OK")
        {
        }
    }

    public class COR_Canceled : ConnectorOperationResult
    {
        public COR_Canceled()
            : base(ConnectorOperationResultID.Canceled, "Canceled")
        {
        }
    }

    public class COR_GeneralError : ConnectorOperationResult
    {
        public COR_GeneralError(ConnectorOperationResultID id, string message = "")
            : base(id, message)
        {
        }
    }

    public class COR_CheckedOutByOtherUser : ConnectorOperationResult
    {
        /// <summary>
        /// Always carries CheckOutConflict, plus the id of the user holding the checkout.
        /// </summary>
        public COR_CheckedOutByOtherUser(string userId, string message = "")
            : base(ConnectorOperationResultID.CheckOutConflict, message)
        {
            UserId = userId;
        }

        public string UserId { get; set; }
    }

    public class COR_NoOverWriteCheckedOutBySameUser : ConnectorOperationResult
    {
        /// <summary>
        /// Always carries CheckOutBySameUser, plus the unique id of the document that is already
        /// checked out.
        /// </summary>
        public COR_NoOverWriteCheckedOutBySameUser(string docUniqId, string message = "")
            : base(ConnectorOperationResultID.CheckOutBySameUser, message)
        {
            CheckedOutDocUniqId = docUniqId;
        }

        public string CheckedOutDocUniqId { get; set; }
    }
}
