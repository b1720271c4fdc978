/*
 * Plain public-field classes that carry document, template and form-field data to a native caller.
 * TemplateBrowseInfo_native copies a template's id and name and turns each of its documents into a
 * DocumentInfo_native. The three field kinds share Field_native's label, required flag, page and
 * rectangle.
 */
using SD;

// The rest of the data structures that SDAPIWrapper hands to a native caller: plain public fields.

public partial class DocumentInfo_native
{
    public string name;
    public string id;
    public string description;
    public string message;
    public string filename;
    public string thumbnail;

    public DocumentInfo_native(string name, string id, string description, string message, string filename, string thumbnail)
    {
        this.name = name;
        this.id = id;
        this.description = description;
        this.message = message;
        this.filename = filename;
        this.thumbnail = thumbnail;
    }
}

public class TemplateBrowseInfo_native
{
    public string id;
    public string name;
    /// <summary>
    /// Starts empty; the constructor appends one entry per template document, in the order
    /// template.Documents yields them.
    /// </summary>
    public DocInfoList documents = new DocInfoList();

    public TemplateBrowseInfo_native(TemplateBrowseInfo template)
    {
        id = template.Id;
        name = template.Name;
        foreach (var doc in template.Documents)
            documents.Add(new DocumentInfo_native(doc));
    }
}

/// <summary>
/// The fields of SD.HelperClasses.Field, the base of the three kinds below.
/// </summary>
public class Field_native
{
    public string label;
    public bool required;
    public int pagenum;
    /// <summary>
    /// The field's rectangle on page pagenum, taken from Field's Left, Top, Right and Bottom.
    /// </summary>
    public double left, top, right, bottom;
}

public class SignatureField_native : Field_native
{
    public bool hw, ph, c2s, img;
}

public class Textbox_native : Field_native
{
    public bool isreadonly;
    public string initialtext;
    public bool ismultiline;
}

public class Checkbox_native : Field_native
{
    public bool isreadonly;
    public bool checkbydefault;
}
