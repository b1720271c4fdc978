/*
 * Declares check-out outcome codes, backed by long with -1 as Undefined, plus two delegate
 * signatures taking a session id string or a KeywordView.
 */
using System;
using Hyland.Unity.WebIntegration;
using Hyland.Unity;

namespace OnBaseAPI
{
    public enum CheckOutStatus : long
    {
        Undefined = -1,
        Succeeded = 0,
        StandardCheckOutExists = 1,
        PersistentCheckOutExists = 2,
        UserNotAuthorizedToCheckOut = 3,
        DocumentDoesNotAllowCheckOuts = 4,
        NotCheckedOut = 5,
        DocumentLocked = 6
    }

    public delegate void DisconnectedHandler(String sessionId);
    public delegate void CloneMeDelegate(KeywordView keyword);
}
