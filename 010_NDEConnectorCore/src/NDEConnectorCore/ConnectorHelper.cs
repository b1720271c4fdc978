/*
 * Turns connector outcomes into user messages. EnumExtensions.GetDescription reads an enum value's
 * DescriptionAttribute by reflection, and ConnectorOperationResult uses it on its ID to pick a
 * resource string that its Message is formatted into. COR_OK and COR_Canceled fix the ID and
 * message for the two outcomes that IsOK and IsCanceled test, and COR_GeneralError takes any ID
 * and message.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using NDEConnectorCore.Properties;

namespace NDEConnectorCore
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the DescriptionAttribute text of an enum value, or its name when it has no
        /// attribute.
        /// </summary>
        public static string GetDescription<T>(this T enumerationValue) where T : struct
        {
            // The struct constraint still lets through structs that aren't enums, such as int, so
            // the type is checked at run time.
            Type type = enumerationValue.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            // ToString gives the member name for a defined value, so GetMember finds it. A value
            // with no single named member, such as a cast number or a combination of flags like
            // "A, B", yields an empty array and falls through to the plain ToString text.
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                // Only the first matching member and its first DescriptionAttribute count, and
                // passing false leaves out inherited attributes.
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            return enumerationValue.ToString();
        }
    }

    public class ConnectorOperationResult
    {
        /// <summary>
        /// The resource text that the ID's description names; Message fills its {0}.
        /// </summary>
        public virtual string ToErrorMsg()
        {
            // With no DescriptionAttribute the member name comes back and is used as the resource
            // key. A key with no resource becomes the format string itself.
            string resourceId = ID.GetDescription();
            if (!string.IsNullOrEmpty(resourceId))
                return string.Format(Resources.ResourceManager.GetString(resourceId, Resources.Culture) ?? resourceId, Message);
            else
                return ID.ToString();
        }
        public bool IsOK { get { return ID == ConnectorOperationResultID.OK; } }
        public bool IsCanceled { get { return ID == ConnectorOperationResultID.Canceled; } }
        public ConnectorOperationResultID ID { get; protected set; }
        public string Message { get; set; }

        /// <summary>
        /// Message defaults to an empty string, so a {0} in the resource text is replaced by
        /// nothing.
        /// </summary>
        public ConnectorOperationResult(ConnectorOperationResultID id, string message = "")
        { ID = id; Message = message; }
    }

    public class COR_OK : ConnectorOperationResult
    { public COR_OK() : base(ConnectorOperationResultID.OK, "OK") { } }

    public class COR_Canceled : ConnectorOperationResult
    { public COR_Canceled() : base(ConnectorOperationResultID.Canceled, "Canceled") { } }

    public class COR_GeneralError : ConnectorOperationResult
    { public COR_GeneralError(ConnectorOperationResultID id, string message = "") : base(id, message) { } }
}
