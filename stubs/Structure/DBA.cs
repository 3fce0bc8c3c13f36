// Stand-in for the outside catalogue database library Structure (DBA), which no registry serves. It reads a
// catalogue file of a plain format of its own and does the lookups that the program asks of the database.
//
// The catalogue file: one record a line, its fields split by '|', the first field naming the table; empty lines
// and lines that start with '#' are skipped. The tables:
//   Status|key|value                        database status values, e.g. DBTimeStamp (UTC ticks of the database date)
//   Label|internalName|languageId|name      the database label and its display names (language 0: any language)
//   File|id|fileName                        a stored file; its content is the file of that name beside the catalogue
//   Element|group|id|name|sortNo|picture    a group element; group is Group1 (application), Group2 (product family),
//                                           Group3 (serie), Group4 (version) or Group5 (optic); ids are unique
//   Article|nodeId|number|name|sortNo|picture|ldc|photometricFile|iesXmlFile|mountingType|lightOutputRatio|description
//   ArticleElement|nodeId|elementId         the article's element in a group
//   ArticleInfo|nodeId|key|value            the article's additional infos (AdditionalText1: website, AdditionalText2:
//                                           data sheet link, AdditionalPicture1 to 3: file ids of more pictures)
//   Equipment|nodeId|equipmentId|controlGear|photometricFile   (photometricFile 0: the article's)
//   Lamp|nodeId|equipmentId|name|colorTemperature|power|flux|count|cri
// Picture, ldc and file fields hold File ids. Numbers are written with a '.' as the decimal point.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Structure
{
    public class DBA
    {
        private readonly List<string[]> _records;

        public DBA(string pathToDatabaseFile)
        {
            PathToDatabaseFile = pathToDatabaseFile;
            _records = System.IO.File.ReadAllLines(pathToDatabaseFile)
                .Where(line => line.Trim().Length > 0 && !line.StartsWith("#"))
                .Select(line => line.Split('|'))
                .ToList();
        }

        public string PathToDatabaseFile { get; }

        /// <summary>The records of a table, without the table's name.</summary>
        public IEnumerable<string[]> GetTable(string table)
        {
            return _records.Where(r => r[0] == table).Select(r => r.Skip(1).ToArray());
        }

        public object GetDatabaseStatus(string key, bool throwIfMissing)
        {
            var record = GetTable("Status").FirstOrDefault(r => r[0] == key);
            if (record == null && throwIfMissing)
                throw new KeyNotFoundException("No database status " + key);
            return record?[1];
        }

        public DatabaseLabel GetDatabaseLabel(bool throwIfMissing)
        {
            var records = GetTable("Label").ToList();
            if (!records.Any())
                return throwIfMissing ? throw new KeyNotFoundException("No database label") : (DatabaseLabel)null;
            return new DatabaseLabel(records[0][0], records.ToDictionary(r => int.Parse(r[1]), r => r[2]));
        }

        public File GetFile(int id, bool withContent, bool throwIfMissing)
        {
            var record = GetTable("File").FirstOrDefault(r => r[0] == id.ToString());
            if (record == null)
                return throwIfMissing ? throw new KeyNotFoundException("No file " + id) : (File)null;
            var path = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(PathToDatabaseFile)), record[1]);
            return new File { FileName = record[1], BinaryContent = withContent ? System.IO.File.ReadAllBytes(path) : null };
        }

        /// <summary>
        /// The database draws the light distribution at the given size; this stand-in draws nothing and gives the
        /// stored picture of that id as it is.
        /// </summary>
        public byte[] GetLightDistribution(int id, int size)
        {
            return GetFile(id, true, true).BinaryContent;
        }

        public Article GetLuminaireUsingFileCache(int nodeId, int languageId)
        {
            var record = GetTable("Article").First(r => r[0] == nodeId.ToString());
            return new Article { NodeId = nodeId, Number = record[1], Name = record[2] };
        }
    }

    public class File
    {
        public string FileName { get; set; }
        public byte[] BinaryContent { get; set; }
    }

    public class Article
    {
        public int NodeId { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
    }

    public class DatabaseLabel
    {
        private readonly Dictionary<int, string> _displayNames;

        public DatabaseLabel(string internalName, Dictionary<int, string> displayNames)
        {
            InternalName = internalName;
            _displayNames = displayNames;
        }

        public string InternalName { get; }

        /// <summary>The name in that language; null where the label has none.</summary>
        public string GetDisplayName(int languageId)
        {
            return _displayNames.TryGetValue(languageId, out var name) ? name : null;
        }
    }
}
