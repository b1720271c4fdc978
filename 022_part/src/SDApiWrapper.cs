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
    /// Copies the six descriptive fields of a DocumentInfo into this type through its six-argument
    /// constructor.
    /// </summary>
    public DocumentInfo_native(DocumentInfo doc)
        : this(doc.Name, doc.Id, doc.Description, doc.DocumentMessage, doc.Filename, doc.Thumbnail)
    {
    }
}

/// <summary>
/// Holds one package result message. The fields are public so native callers can read them
/// directly.
/// </summary>
public class ResultMsg_native
{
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
    /// The held object is disposed only when a different reference replaces it. Passing the
    /// instance already held does nothing, so an object is never disposed while it is still stored
    /// here.
    /// </summary>
    public void set(SDUtils _ptr)
    {
        if ((object)get() != (object)_ptr)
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
    /// Drops the reference without disposing it, so the object stays usable for anyone else who
    /// holds it.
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
    /// Same ownership rule as SDUtilsWrapper.set. The old instance is disposed only when a
    /// different instance or null replaces it. Dispose uses null to release it.
    /// </summary>
    public void reset(SDApiBase new_ptr)
    {
        if ((object)ptr_ != (object)new_ptr)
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
    public SDAPIWrapperPrivate ptr_public;

    public SDAPIWrapper()
    {
        ptr_public = new SDAPIWrapperPrivate();
    }

    /// <summary>
    /// Exceptions from cleanup are swallowed so that Dispose never throws into the caller.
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

    public int GetSdApiVersion()
    {
        // Returns 0 when no API instance is held, so callers can probe for one without an
        // exception.
        if (ptr_public.get() == null)
            return 0;
        return ptr_public.get().SDApiVersion;
    }

    /// <summary>
    /// The methods from here on call the held instance directly. If reset has never supplied one,
    /// they throw NullReferenceException.
    /// </summary>
    public int Login(string user, string password)
    {
        SDApiBase api = ptr_public.get();
        int res = api.Login(user, password);
        return res;
    }

    public int Login(string account, string user, string password)
    {
        SDApiBase api = ptr_public.get();
        int res = api.Login(account, user, password);
        return res;
    }

    public void SetPackageType(string package_id, int type_)
    {
        SDApiBase api = ptr_public.get();
        api.SetPackageType(package_id, type_);
    }

    public int FirePackage(string package_id)
    {
        SDApiBase api = ptr_public.get();
        int res = api.FirePackage(package_id);
        return res;
    }

    public int GetPackageResultMessageCount(string package_id)
    {
        SDApiBase api = ptr_public.get();
        int res = api.GetPackageResultMessageCount(package_id);
        return res;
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
        api.Token = _token;
    }
}
