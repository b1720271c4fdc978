/*
 * Wraps an IDataReader and passes most calls straight through. It adds by-name getters that
 * resolve column ordinals through GetOrdinal, which turns a missing column into an error listing
 * the available columns. It also adds nullable getters that map DBNull to null and stamps UTC on
 * dates. Some license-specific getters map raw column values to licensing enums.
 */
using System;
using System.Data;
using Galtarix.Licensing.SharedData;

namespace Galtarix.Licensing
{
	internal class DataReaderWrapper : IDataReader
	{
		private readonly IDataReader reader;

		internal DataReaderWrapper(IDataReader reader)
		{
			this.reader = reader;
		}

		public void Close()
		{
			reader.Close();
		}

		public DataTable GetSchemaTable()
		{
			return reader.GetSchemaTable();
		}

		public bool NextResult()
		{
			return reader.NextResult();
		}

		public bool Read()
		{
			return reader.Read();
		}

		public int Depth
		{
			get { return reader.Depth; }
		}

		public bool IsClosed
		{
			get { return reader.IsClosed; }
		}

		public int RecordsAffected
		{
			get { return reader.RecordsAffected; }
		}

		public bool GetBoolean(int ordinal)
		{
			return reader.GetBoolean(ordinal);
		}

		/// <summary>
		/// Resolves through this class's GetOrdinal rather than the inner reader's, so an unknown
		/// name fails with the column-list message.
		/// </summary>
		public bool GetBooleanByName(string name)
		{
			int ordinal = GetOrdinal(name);
			return reader.GetBoolean(ordinal);
		}

		public bool? GetNullableBooleanByName(string name)
		{
			// Reads through the inner reader's name indexer rather than GetOrdinal, so a missing
			// column raises the inner reader's own error. The unboxing cast then needs a boxed
			// bool.
			object value = reader[name];
			if (value == DBNull.Value)
			{
				return null;
			}
			return (bool)value;
		}

		public byte GetByte(int ordinal)
		{
			return reader.GetByte(ordinal);
		}

		public long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public char GetChar(int ordinal)
		{
			return reader.GetChar(ordinal);
		}

		public long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			return reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public Guid GetGuid(int ordinal)
		{
			return reader.GetGuid(ordinal);
		}

		public Guid GetGuidByName(string name)
		{
			int ordinal = GetOrdinal(name);
			return reader.GetGuid(ordinal);
		}

		public short GetInt16(int ordinal)
		{
			return reader.GetInt16(ordinal);
		}

		public int GetInt32(int ordinal)
		{
			return reader.GetInt32(ordinal);
		}

		public int GetInt32ByName(string name)
		{
			int ordinal = GetOrdinal(name);
			return reader.GetInt32(ordinal);
		}

		public long GetInt64(int ordinal)
		{
			return reader.GetInt64(ordinal);
		}

		public long GetInt64ByName(string name)
		{
			int ordinal = GetOrdinal(name);
			return reader.GetInt64(ordinal);
		}

		public long? GetNullableInt64ByName(string name)
		{
			// The unboxing cast needs the stored value to be a boxed long exactly; a value boxed
			// as another integer type throws InvalidCastException.
			object value = reader[name];
			if (value == DBNull.Value)
			{
				return null;
			}
			return (long)value;
		}

		public LicenseActivationData.DbEngineEditionEnum GetDbEngineEditionByName(string name)
		{
			return (LicenseActivationData.DbEngineEditionEnum)reader[name];
		}

		public LicenseActivationData.DbProductVersionEnum GetDbProductVersionByName(string name)
		{
			// Parses the column text as a Version and maps it by major number: "10.50.1600" gives
			// Major 10 and SqlServer2008, "11.0.2100" gives SqlServer2012, and a lower major stays
			// Unknown. Text not in dotted numeric form makes the Version constructor throw.
			Version version = new Version(reader[name].ToString());
			LicenseActivationData.DbProductVersionEnum result = LicenseActivationData.DbProductVersionEnum.Unknown;
			if (version.Major == 10)
			{
				result = LicenseActivationData.DbProductVersionEnum.SqlServer2008;
			}
			else if (version.Major > 10)
			{
				result = LicenseActivationData.DbProductVersionEnum.SqlServer2012;
			}
			return result;
		}

		public VolumeType GetVolumeTypeByName(string name)
		{
			return (VolumeType)reader[name];
		}

		public DateTime GetDateTime(int ordinal)
		{
			// SpecifyKind only relabels the value as UTC and leaves the clock time unchanged; the
			// by-name and nullable date getters share this behaviour.
			return DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
		}

		public IDataReader GetData(int i)
		{
			return reader.GetData(i);
		}

		public DateTime GetDateTimeByName(string name)
		{
			int ordinal = GetOrdinal(name);
			return DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
		}

		public DateTime? GetNullableDateTimeByName(string name)
		{
			int ordinal = GetOrdinal(name);
			// Checks for DBNull first because GetDateTime on a null column would throw.
			if (IsDBNull(ordinal))
			{
				return null;
			}
			return GetDateTime(ordinal);
		}

		public string GetString(int ordinal)
		{
			return reader.GetString(ordinal);
		}

		public string GetStringByName(string name)
		{
			int ordinal = GetOrdinal(name);
			// Returns null for DBNull instead of letting GetString throw.
			if (IsDBNull(ordinal))
			{
				return null;
			}
			return GetString(ordinal);
		}

		public object GetValue(int ordinal)
		{
			return reader.GetValue(ordinal);
		}

		public int GetValues(object[] values)
		{
			return reader.GetValues(values);
		}

		public bool IsDBNull(int ordinal)
		{
			return reader.IsDBNull(ordinal);
		}

		public bool IsDbNullByName(string name)
		{
			int ordinal = GetOrdinal(name);
			return reader.IsDBNull(ordinal);
		}

		public int FieldCount
		{
			get { return reader.FieldCount; }
		}

		public object this[int ordinal]
		{
			get { return reader[ordinal]; }
		}

		public object this[string name]
		{
			get { return reader[name]; }
		}

		public decimal GetDecimal(int ordinal)
		{
			return reader.GetDecimal(ordinal);
		}

		public double GetDouble(int ordinal)
		{
			return reader.GetDouble(ordinal);
		}

		public float GetFloat(int ordinal)
		{
			return reader.GetFloat(ordinal);
		}

		public string GetName(int ordinal)
		{
			return reader.GetName(ordinal);
		}

		public int GetOrdinal(string name)
		{
			try
			{
				// A name the inner reader cannot find raises IndexOutOfRangeException, which is
				// caught and rethrown with more context.
				return reader.GetOrdinal(name);
			}
			catch (IndexOutOfRangeException ex)
			{
				// Joins every column name in ordinal order, with a separator only between names,
				// so the message can list what the row actually holds.
				string columns = string.Empty;
				for (int index = 0; index < reader.FieldCount; index++)
				{
					if (columns.Length > 0)
					{
						columns += StringDecoder.Decode("ᒕᒉ");
					}
					columns += reader.GetName(index);
				}
				// The new exception carries the requested name and the column list, and keeps the
				// original exception as its inner exception.
				throw new IndexOutOfRangeException(string.Format(StringDecoder.Decode("ᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓏᓒᓗᓍᒉᓌᓘᓕᓞᓖᓗᒉᒐᓤᒙᓦᒐᒗᒉᒬᓞᓛᓛᓎᓗᓝᒉᓌᓘᓕᓞᓖᓗᓜᒉᓊᓛᓎᒣᒉᓤᒚᓦ"), name, columns), ex);
			}
		}

		public string GetDataTypeName(int ordinal)
		{
			return reader.GetDataTypeName(ordinal);
		}

		public Type GetFieldType(int ordinal)
		{
			return reader.GetFieldType(ordinal);
		}

		public void Dispose()
		{
			reader.Dispose();
		}

		public bool ContainsColumn(string name)
		{
			// Scans the columns in order with an invariant, case-insensitive name match, so it
			// never throws on an unknown name. It returns false when the reader has no columns.
			for (int index = 0; index < reader.FieldCount; index++)
			{
				if (reader.GetName(index).Equals(name, StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}
	}
}
