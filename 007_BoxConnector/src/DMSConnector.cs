/*
 * Declares the enumerations for save choices, save-as modes and document states; they hold only
 * named values, and DOCSTATE is marked as a bit-flag set.
 */
using System;
using System.Windows.Forms;
using DmsNetCommon;
using DmsNetCommon.GenericTypes;

using Galtarix.PowerPDF.globals;


namespace BoxConnector
{
  enum SaveOption
  {
    SO_OVERWRITE, SO_VERSION, SO_NEWDOC, SO_CANCEL
  }

  public enum SAVEASOPTION
  {
    SA_NEWVERSION,
    SA_NEWDOCUMENT,
    SA_REPLACEORIGINAL
  };

  public enum SaveasMode
  {
    NEWVERSION,
    NEWDOCUMENT,
    REPLACEORIGINAL
  };

  [Flags]
  public enum DOCSTATE
  {
    DEFAULT  = 0,
    SELECTED = 1,
    OPENED   = 2,
    MODIFIED = 3,
  };

}
