/*
 * Declares the shared contracts of the API: typed settings read and written by string id, lock
 * states, keyword search operators, relations and data types, and record storage and store
 * actions. It also declares WPF-facing generators for keyword grids, value lists and page
 * previews. Progress reporting lets the callee hand back a cancel flag through an out parameter.
 * Page images come either synchronously, with the page count returned alongside, or asynchronously
 * through a callback that receives the document, image, extension, page number and page count.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace OnBaseAPI
{
	public interface IIdentifierKey
	{
		long ID { get; }
		string Name { get; }
	}

	public interface IPersistManager
	{
		int GetInt(string id, int def);
		void SetInt(string id, int value);
		double GetDouble(string id, double def);
		void SetDouble(string id, double value);
		string GetString(string id, string def);
		void SetString(string id, string value);
	}

	public enum LockStatus : long
	{
		/// <summary>
		/// Undefined is -1, so the default value 0 of a LockStatus field reads as NoLockInPlace
		/// rather than Undefined.
		/// </summary>
		Undefined = -1L,
		NoLockInPlace = 0L,
		LockedBySameUserDifferentSession = 1L,
		LockedBySameUserSameSession = 2L,
		LockedByDifferentUser = 3L,
		LockObtained = 4L,
		LockFailed = 5L,
		LockReleased = 6L,
		LockReacquired = 7L,
	}

	public enum KeywordOperator
	{
		Equal,
		LessThan,
		GreaterThan,
		LessThanEqual,
		GreaterThanEqual,
		NotEqual,
		ExactMatch
	}

	public enum KeywordRelation
	{
		And,
		Or,
		To
	}

	public enum KeywordDataType
	{
		Null,
		LargeNumeric,
		AlphaNumeric,
		Currency,
		Date,
		Float,
		SmallNumeric,
		/// <summary>
		/// DateTime is set to 9, leaving 7 and 8 unnamed, and the members after it take 10 through
		/// 13.
		/// </summary>
		DateTime = 9,
		AlphaNumericSingleTable,
		SpecificCurrency,
		AlphaNumericCSInsensitiveSearch,
		AlphaNumericSingleTableCSInsensitiveSearch
	}

	public delegate void ProgressCallback(int percentage, out bool isCancelled);

	public enum RecordStorageType : long
	{
		Invalid,
		SingleInstance,
		MultiInstance,
		StandAlone,
		MultiInstancePerUser
	}

	public enum StorageAction
	{
		/// <summary>
		/// Numbering starts at 1, so default(StorageAction), which is 0, matches no named member.
		/// </summary>
		New = 1,
		AddPage,
		Rendition,
		Revision,
		AppendRevision,
		Overwrite
	}

	public interface IKeywordRow : ICloneable
	{
		int CloneId { get; set; }
		long KeywordRecordTypeID { get; set; }
	}

	public interface IErrorHandler
	{
		void ShowError(string message, object error);
	}

	public interface IKeywordViewGenerator
	{
		void PrepareKeywordGrid(Grid grid);
		void GenerateKeywordView(IKeywordRow krow, Grid grid, int row, int insertPos);
	}

	public interface IPreviewGenerator
	{
		void Init();
		void Cleanup();
		void Close();
		int GetPageCount(Document doc);
		ImageSource GetPageImage(Document doc, int pageNum, out int pageCount);
		void GetPageImageAsync(Document doc, int pageNum, SetImageSourceDelegate callback, Dispatcher dispatcher);
	}

	public delegate void SetImageSourceDelegate(Document doc, ImageSource imageSource, string extension, int pageNum, int pageCount);

	public interface IKeywordValueTableGenerator
	{
		List<string> GetKeywordValues(KeywordType keywordType);
	}

	public delegate void ValidityChangedDelegate(KeywordView keyword, bool newValue);
}
