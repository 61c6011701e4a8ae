// Stand-in for the LINQtoCSV library (CsvContext, CsvFileDescription, DataRow, DataRowItem): only what the game calls;
// hands on to CsvHelper. Each record is read raw, as a DataRow of its fields.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LINQtoCSV
{
	public class CsvFileDescription
	{
		public char SeparatorChar { get; set; } = ',';
		public bool FirstLineHasColumnNames { get; set; } = true;
		public string FileCultureName { get; set; } = CultureInfo.CurrentCulture.Name;
	}

	public class DataRowItem
	{
		public string Value { get; private set; }

		public DataRowItem(string value)
		{
			Value = value;
		}
	}

	public class DataRow : List<DataRowItem>
	{
	}

	public class CsvContext
	{
		public IEnumerable<T> Read<T>(TextReader stream, CsvFileDescription fileDescription) where T : DataRow, new()
		{
			CsvConfiguration configuration = new CsvConfiguration(CultureInfo.GetCultureInfo(fileDescription.FileCultureName))
			{
				Delimiter = fileDescription.SeparatorChar.ToString(),
				HasHeaderRecord = fileDescription.FirstLineHasColumnNames,
			};
			// Every record is read before this returns, unlike LINQtoCSV, which reads as the
			// result is enumerated; a bad line fails here, not during the caller's loop.
			List<T> rows = new List<T>();
			using (CsvReader reader = new CsvReader(stream, configuration, true))
			{
				if (fileDescription.FirstLineHasColumnNames && reader.Read())
				{
					reader.ReadHeader();
				}
				while (reader.Read())
				{
					T row = new T();
					for (int i = 0; i < reader.Parser.Count; i++)
					{
						row.Add(new DataRowItem(reader.Parser[i]));
					}
					rows.Add(row);
				}
			}
			return rows;
		}
	}
}
