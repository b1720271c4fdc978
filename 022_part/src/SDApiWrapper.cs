/*
 * Wraps a single API object behind plain methods and flat result types. SDAPIWrapper keeps that
 * object inside SDAPIWrapperPrivate, which disposes the old object whenever a different one
 * replaces it or the wrapper is disposed. GetLatest must run first, because every forwarding
 * method except GetSdApiVersion dereferences the stored object without a null check. Results that
 * carry messages are flattened into ResultMsg_native entries by ToNative. SDUtilsWrapper holds an
 * SDUtils object with the same replace-and-dispose rule.
 */
using System;
using System.Collections.Generic;
using SD;

// -------------------------- Data Structures ----------------------

public class CheckboxList : List<Checkbox_native>
{
}

public class TextboxList : List<Textbox_native>
{
}

public class SignatureFieldList : List<SignatureField_native>
{
}

public class DocInfoList : List<DocumentInfo_native>
{
}

public class ResultMsgList : List<ResultMsg_native>
{
}

public class TemplateInfoList : List<TemplateBrowseInfo_native>
{
}

public partial class DocumentInfo_native
{
    /// <summary>
    /// Hands the six values of doc to the class's six-argument constructor, so doc must not be
    /// null.
    /// </summary>
    public DocumentInfo_native(DocumentInfo doc)
        : this(doc.Name, doc.Id, doc.Description, doc.DocumentMessage, doc.Filename, doc.Thumbnail)
    {
    }
}

/// <summary>
/// Flat copy of one result message, filled by ToNative from each message of an ApiResult.
/// </summary>
public class ResultMsg_native
{
    /// <summary>
    /// Holds the numeric value of the message's MsgType enum.
    /// </summary>
    public int msgtype;
    public int code;
    public string message;

    public ResultMsg_native(int msgtype, int code, string message)
    {
        this.msgtype = msgtype;
        this.code = code;
        this.message = message;
    }
}

// ---------------------- SDUtilsWrapper -------------------------------

public class SDUtilsWrapper
{
    /// <summary>
    /// Starts null; only set and free change it.
    /// </summary>
    private SDUtils ptr_;

    public SDUtilsWrapper()
    {
        ptr_ = null;
    }

    public SDUtils get()
    {
        return ptr_;
    }

    /// <summary>
    /// Disposes the held object only when a different one replaces it and the held object
    /// implements IDisposable. Passing the object already held does nothing, so a caller that sets
    /// it twice does not dispose the object it still holds.
    /// </summary>
    public void set(SDUtils _ptr)
    {
        if (get() != _ptr)
        {
            if (get() != null)
            {
                IDisposable disp = get() as IDisposable;
                if (disp != null)
                    disp.Dispose();
            }

            ptr_ = _ptr;
        }
    }

    /// <summary>
    /// Drops the reference without disposing it, unlike set(null), so the object is left to whoever
    /// else holds it.
    /// </summary>
    public void free()
    {
        ptr_ = null;
    }

    public bool is_null()
    {
        return get() == null;
    }
}

// ---------------------- SDAPIWrapper Class -------------------------------

public class SDAPIWrapperPrivate : IDisposable
{
    /// <summary>
    /// Owned object: reset disposes it when it is replaced, and Dispose disposes it.
    /// </summary>
    private SDApiBase ptr_;

    public SDAPIWrapperPrivate()
    {
        ptr_ = null;
    }

    public SDApiBase get()
    {
        return ptr_;
    }

    /// <summary>
    /// Same rule as SDUtilsWrapper.set. reset(null) with nothing held is a no-op, so repeated
    /// Dispose calls are harmless.
    /// </summary>
    public void reset(SDApiBase new_ptr)
    {
        if (ptr_ != new_ptr)
        {
            if (ptr_ != null)
            {
                IDisposable disp = ptr_ as IDisposable;
                if (disp != null)
                    disp.Dispose();
            }

            ptr_ = new_ptr;
        }
    }

    public void Dispose()
    {
        reset(null);
    }
}

public class SDAPIWrapper : IDisposable
{
    /// <summary>
    /// Public and reassignable, which is why Cleanup checks it for null.
    /// </summary>
    public SDAPIWrapperPrivate ptr_public;

    public SDAPIWrapper()
    {
        ptr_public = new SDAPIWrapperPrivate();
    }

    /// <summary>
    /// Any exception from Cleanup, including one thrown by the API object's own Dispose, is
    /// swallowed here.
    /// </summary>
    public void Dispose()
    {
        try
        {
            Cleanup();
        }
        catch
        {
        }
    }

    public void Cleanup()
    {
        if (ptr_public != null)
            ptr_public.Dispose();
    }

    // ------------------ sendDocs wrapper methods -------------------

    /// <summary>
    /// Makes the API object for the server at basePath, of the newest version that it speaks;
    /// GetSdApiVersion gives 0 afterwards when the server speaks none.
    /// </summary>
    public void GetLatest(string basePath)
    {
        // The previous API object is disposed before the new one is stored. If the server speaks
        // no version and null comes back, the old object is still disposed and nothing is held
        // afterwards.
        ptr_public.reset(SDApiBase.GetLatest(basePath));
    }


    public int GetSdApiVersion()
    {
        // The only method that tolerates a missing API object.
        if (ptr_public.get() == null)
            return 0;
        return ptr_public.get().SDApiVersion;
    }

    public int Login(string user, string password)
    {
        // Needs GetLatest to have stored an object first; otherwise api is null and the call
        // throws.
        SDApiBase api = ptr_public.get();
        return api.Login(user, password);
    }

    public int Login(string account, string user, string password)
    {
        SDApiBase api = ptr_public.get();
        return api.Login(account, user, password);
    }

    public void SetPackageType(string package_id, int type_)
    {
        SDApiBase api = ptr_public.get();
        api.SetPackageType(package_id, type_);
    }

    public int FirePackage(string package_id)
    {
        SDApiBase api = ptr_public.get();
        return api.FirePackage(package_id);
    }

    public int GetPackageResultMessageCount(string package_id)
    {
        SDApiBase api = ptr_public.get();
        return api.GetPackageResultMessageCount(package_id);
    }

    public int GetPackageResultMessageCode(string package_id, int index)
    {
        SDApiBase api = ptr_public.get();
        return api.GetPackageResultMessageCode(package_id, index);
    }

    public int GetPackageResultMessageType(string package_id, int index)
    {
        SDApiBase api = ptr_public.get();
        return api.GetPackageResultMessageType(package_id, index);
    }

    public void DeletePackage(string package_id)
    {
        SDApiBase api = ptr_public.get();
        api.DeletePackage(package_id);
    }

    public void set_Token(string _token)
    {
        SDApiBase api = ptr_public.get();
        // Sets the token on the current API object only, so a later GetLatest leaves the new
        // object without it.
        api.Token = _token;
    }

    public string GetSDVersion()
    {
        return ptr_public.get().GetSDVersion();
    }

    public string GetCurrentUserName()
    {
        return ptr_public.get().GetCurrentUserName();
    }

    public string CreatePackage(string name, string description, string subject, string message, bool isParallel, bool isDraft)
    {
        return ptr_public.get().CreatePackage(name, description, subject, message, isParallel, isDraft);
    }

    public string AddDocument(string package_id, string filePath, string docName)
    {
        return ptr_public.get().AddDocument(package_id, filePath, docName);
    }

    public string AddRecipient(string package_id, bool isSigner, string name, string email)
    {
        return ptr_public.get().AddRecipient(package_id, isSigner, name, email);
    }

    public string AddField(string package_id, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom, bool hw, bool ph, bool c2s, bool img)
    {
        return ptr_public.get().AddField(package_id, docId, signerId, label, isRequired, pageNum, left, top, right, bottom, hw, ph, c2s, img);
    }

    public string AddTextbox(string package_id, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom, bool isReadonly, bool multiline, string initial)
    {
        return ptr_public.get().AddTextbox(package_id, docId, signerId, label, isRequired, pageNum, left, top, right, bottom, isReadonly, multiline, initial);
    }

    public string AddCheckbox(string package_id, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom, bool isReadonly, bool isChecked)
    {
        return ptr_public.get().AddCheckbox(package_id, docId, signerId, label, isRequired, pageNum, left, top, right, bottom, isReadonly, isChecked);
    }

    public string GetPackageResultMessageText(string package_id, int index)
    {
        return ptr_public.get().GetPackageResultMessageText(package_id, index);
    }

    public string GetPackageResultId(string package_id)
    {
        return ptr_public.get().GetPackageResultId(package_id);
    }

    public TemplateInfoList GetTemplates()
    {
        var list = new TemplateInfoList();
        // Builds a new list on each call, copying every template into a TemplateBrowseInfo_native.
        foreach (var template in ptr_public.get().GetTemplates())
            list.Add(new TemplateBrowseInfo_native(template));
        return list;
    }

    /// <summary>
    /// The messages of the result are added to messages; the result's id is returned.
    /// </summary>
    public string DownloadTemplateDocument(string templateId, string documentId, string path, ResultMsgList messages)
    {
        // messages is appended to, not cleared, so one list can gather the messages of several
        // calls.
        return ToNative(ptr_public.get().DownloadTemplateDocument(templateId, documentId, path), messages);
    }

    public string UsePackageWithReplacedDocument(string templateId, string documentId, string newPackageName, string newDocumentPath, bool saveAsTemplate, ResultMsgList messages)
    {
        return ToNative(ptr_public.get().UsePackageWithReplacedDocument(templateId, documentId, newPackageName, newDocumentPath, saveAsTemplate), messages);
    }

    /// <summary>
    /// Copies each message into messages in order and returns result.Id. For example, a result with
    /// two messages added to a list already holding one leaves three entries. When result.Messages
    /// is null nothing is added, and the Id is still returned.
    /// </summary>
    private static string ToNative(ApiResult result, ResultMsgList messages)
    {
        if (result.Messages != null)
            foreach (var msg in result.Messages)
                messages.Add(new ResultMsg_native((int)msg.MsgType, msg.Code, msg.Message));
        return result.Id;
    }
}
