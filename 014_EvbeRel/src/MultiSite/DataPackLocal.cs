/*
 * Keeps sync packs that could not be sent in a local SQLite file so they can be sent later. A
 * single shared instance creates the file and its four tables on first use. add writes, inside one
 * transaction, a pack row, one row per sync line, one row per key of each line and one row per
 * site id. read rebuilds the pack with the lowest number together with its site list, and remove
 * deletes all of that pack's rows. count reports how many packs are waiting; each data method
 * opens its own connection and writes exceptions to the console instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;


namespace EvbeRel.MultiSite
{
    public class DataPackLocal
    {
        /// <summary>
        /// Filled lazily by Get; the constructor is private, so Get is the only way to obtain an
        /// instance.
        /// </summary>
        private static DataPackLocal _Instance { get; set; }

        /// <summary>
        /// Creates the instance on the first call and returns that same instance afterwards; the
        /// first call also builds the database file when it is missing.
        /// </summary>
        public static DataPackLocal Get()
        {
            if (_Instance == null)
            {
                _Instance = new DataPackLocal();
            }
            return _Instance;
        }

        /// <summary>
        /// This is a relative name, so the file is looked up in the process's current working
        /// directory.
        /// </summary>
        string databaseFileName = "PackLineLocal.db";

        /// <summary>
        /// The schema is built only when the file does not exist; an existing file is used as it
        /// is, without checking its tables.
        /// </summary>
        private DataPackLocal() {

            if (!File.Exists(databaseFileName))
            {
                createDataBase();
            }
            
        }

        /// <summary>
        /// Creates the empty file first, then the four tables. SyncPack.Id holds the pack number,
        /// and the other three tables point back to it through SyncPack_Id with no declared foreign
        /// keys, so remove has to clear each table itself.
        /// </summary>
        private void createDataBase()
        {
            try
            {
                SQLiteConnection.CreateFile(databaseFileName);
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + databaseFileName))
                {
                    connection.Open();

                    string sql = "CREATE TABLE SyncPack (Id INTEGER PRIMARY KEY)";
                    SQLiteCommand command = new SQLiteCommand(sql, connection);
                    command.ExecuteNonQuery();

                    // add stores CreatedAt as a "yyyy-MM-dd HH:mm:ss" string, and read parses it
                    // back with GetDateTime.
                    sql = "CREATE TABLE SyncLine (SyncPack_Id INTEGER, Action INTEGER, EntityType TEXT, CreatedAt DateTime)";
                    command = new SQLiteCommand(sql, connection);
                    command.ExecuteNonQuery();

                    // For packs written by add, EntityType_Line holds the rowid of the owning
                    // SyncLine row as text, which is how read ties keys to their line.
                    sql = "CREATE TABLE EntityKey (SyncPack_Id INTEGER, EntityType_Line TEXT, Key TEXT, Value TEXT)";
                    command = new SQLiteCommand(sql, connection);
                    command.ExecuteNonQuery();

                    sql = "CREATE TABLE SiteViewModel (SyncPack_Id INTEGER, Site_Id TEXT)";
                    command = new SQLiteCommand(sql, connection);
                    command.ExecuteNonQuery();


                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returns the number of stored packs: 0 when the table is empty and -1 when the query
        /// throws, so callers testing count() &gt; 0 treat a failure like an empty store.
        /// </summary>
        public int count()
        {
            int result = -1;
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + databaseFileName))
                {
                    connection.Open();

                    string sql = "SELECT Count(*) FROM SyncPack";
                    SQLiteCommand command = new SQLiteCommand(sql, connection);
                    SQLiteDataReader dtReader = command.ExecuteReader();

                    // Count(*) always yields one row, so the -1 default survives only when an
                    // exception is thrown first.
                    if (dtReader.Read())
                    {
                        result = dtReader.GetInt32(0);
                    }

                    dtReader.Close();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Stores one pack and its optional site list. The pack row goes in first, so a duplicate
        /// PackNumber breaks the primary key and throws before any line is written; the exception
        /// is logged and Commit is never reached. Each line is then inserted, and its rowid is
        /// saved with every key of that line so read can group the keys by line.
        /// </summary>
        public void add(SyncPack pack, List<string> siteViewModel = null)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + databaseFileName))
                {
                    connection.Open();
                    // Every insert below runs in this transaction, so the pack is visible to count
                    // and read only after Commit.
                    SQLiteTransaction transaction = connection.BeginTransaction();

                    string sql = "INSERT INTO SyncPack(Id) VALUES (";
                    // PackNumber is numeric and concatenated directly, while string values go
                    // through parameters.
                    sql += pack.PackNumber.ToString();
                    sql += ")";
                    SQLiteCommand command = new SQLiteCommand(sql, connection);

                    int res = command.ExecuteNonQuery();
                    // res is 1 when the pack row was inserted; otherwise no lines are written.
                    if (res > 0)
                    {
                        foreach (var item in pack.SyncItems)
                        {
                            sql = "INSERT INTO SyncLine(SyncPack_Id, Action, EntityType, CreatedAt) VALUES (";
                            sql += (pack.PackNumber.ToString() + ", ");
                            sql += (((int)item.Action).ToString() + ", ");
                            sql += "@EntityType, '";
                            // Only whole seconds are kept, so a line read back loses the
                            // sub-second part of CreatedAt.
                            sql += (item.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss") + "')");
                            SQLiteCommand commandLine = new SQLiteCommand(sql, connection);
                            commandLine.Parameters.AddWithValue("@EntityType", item.EntityType);

                            commandLine.ExecuteNonQuery();
                            // Taken right after the SyncLine insert, because each later insert on
                            // this connection replaces LastInsertRowId with the rowid of its own
                            // row.
                            long noLigne = connection.LastInsertRowId;


                            foreach (var itemKey in item.EntityKey.ToList())
                            {
                                sql = "INSERT INTO EntityKey(SyncPack_Id, EntityType_Line, Key, Value) VALUES (";
                                sql += (pack.PackNumber.ToString() + ", ");
                                sql += "@Ligne, @Key, @Value)";
                                SQLiteCommand commandKey = new SQLiteCommand(sql, connection);
                                commandKey.Parameters.AddWithValue("@Ligne", noLigne.ToString());
                                commandKey.Parameters.AddWithValue("@Key", itemKey.Key);
                                // Values are saved through ToString, so read returns every key
                                // value as a string whatever its original type; for example, an
                                // int 42 comes back as "42".
                                commandKey.Parameters.AddWithValue("@Value", itemKey.Value.ToString());

                                commandKey.ExecuteNonQuery();


                            }

                        }

                        //nouvelle feature
                        try
                        {
                            // Failures here are swallowed by the inner catch, so the lines and
                            // keys are still committed even when some or all site rows are
                            // missing.
                            if (siteViewModel != null)
                            {
                                foreach (var site in siteViewModel)
                                {
                                    sql = "INSERT INTO SiteViewModel(SyncPack_Id, Site_Id) VALUES (";
                                    sql += (pack.PackNumber.ToString() + ", ");
                                    sql += "@Site_Id)";

                                    SQLiteCommand commandSite = new SQLiteCommand(sql, connection);
                                    commandSite.Parameters.AddWithValue("@Site_Id", site);
                                    commandSite.ExecuteNonQuery();

                                    
                                }
                            }

                        }
                        catch (Exception) { }
                    }

                    // Commit also runs when res is 0, in which case the transaction holds no
                    // inserts.
                    transaction.Commit();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


        }

        /// <summary>
        /// Deletes one pack by PackNumber, children first and the SyncPack row last. If a delete
        /// fails partway, the pack row is still there, so read will return that pack again. A null
        /// pack does nothing, and these deletes run without a transaction.
        /// </summary>
        public void remove(SyncPack pack)
        {
            try
            {
                if (pack != null)
                {
                    using (SQLiteConnection connection = new SQLiteConnection("data source=" + databaseFileName))
                    {
                        connection.Open();

                        string sql = "DELETE FROM EntityKey WHERE SyncPack_Id = " + pack.PackNumber.ToString();

                        SQLiteCommand commandKey = new SQLiteCommand(sql, connection);
                        commandKey.ExecuteNonQuery();

                        sql = "DELETE FROM SyncLine WHERE SyncPack_Id = " + pack.PackNumber.ToString();

                        SQLiteCommand command = new SQLiteCommand(sql, connection);
                        command.ExecuteNonQuery();

                        sql = "DELETE FROM SiteViewModel WHERE SyncPack_Id = " + pack.PackNumber.ToString();

                        command = new SQLiteCommand(sql, connection);
                        command.ExecuteNonQuery();

                        sql = "DELETE FROM SyncPack WHERE Id = " + pack.PackNumber.ToString();
                        command = new SQLiteCommand(sql, connection);
                        command.ExecuteNonQuery();

                        connection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Loads the pack with the lowest Id, its lines with their keys, and its site ids. Item1 is
        /// null when the store is empty or the first query fails. Item2 stays null, never an empty
        /// list, when the pack has no site rows. For example, with packs 7 and 3 stored, pack 3 is
        /// returned.
        /// </summary>
        public Tuple<SyncPack, List<string>> read()
        {
            SyncPack result = null;
            List<string> siteViewModel = null;
            try
            {
                

                using (SQLiteConnection connection = new SQLiteConnection("data source=" + databaseFileName))
                {
                    connection.Open();

                    string sql = "SELECT Id FROM SyncPack ORDER BY Id LIMIT 1";
                    SQLiteCommand command = new SQLiteCommand(sql, connection);
                    SQLiteDataReader dataReader = command.ExecuteReader();

                    if (dataReader.Read())
                    {
                        result = new SyncPack();
                        result.PackNumber = dataReader.GetInt64(0);
                        
                    }
                    dataReader.Close();

                    if (result != null)
                    {
                        // rowid is selected explicitly so each line can be matched to the keys add
                        // saved under it.
                        sql = "SELECT Action, EntityType, CreatedAt, rowid FROM SyncLine WHERE SyncPack_Id = " + result.PackNumber.ToString();
                        SQLiteCommand commandLine = new SQLiteCommand(sql, connection);
                        SQLiteDataReader dataReaderLine = commandLine.ExecuteReader();

                        List<SyncLine> listLine = new List<SyncLine>();
                        while (dataReaderLine.Read())
                        {
                            SyncLine line = new SyncLine();

                            // Reverses the (int) cast that add used to store Action.
                            line.Action = (EntityState)dataReaderLine.GetInt32(0);
                            line.EntityType = dataReaderLine.GetString(1);
                            line.CreatedAt = dataReaderLine.GetDateTime(2);

                            List<KeyValuePair<string, object>> entityKeys = new List<KeyValuePair<string, object>>();

                            // les clés de cette ligne : EntityType_Line tient son rowid (le type de l'entité dans les paquets gardés avant)
                            string sqlKey = "SELECT Key, Value FROM EntityKey WHERE SyncPack_Id = " + result.PackNumber.ToString() + " AND EntityType_Line IN (@EntityType, @Ligne)";
                            SQLiteCommand command2 = new SQLiteCommand(sqlKey, connection);
                            command2.Parameters.AddWithValue("@EntityType", line.EntityType);
                            // Passed as text because add wrote the rowid with ToString, so rowid
                            // 12 matches the stored "12".
                            command2.Parameters.AddWithValue("@Ligne", dataReaderLine.GetInt64(3).ToString());
                            // A second reader is opened while dataReaderLine is still open on the
                            // same connection, running one key query per line.
                            SQLiteDataReader dataReaderLine2 = command2.ExecuteReader();

                            while (dataReaderLine2.Read())
                            {
                                string key = dataReaderLine2.GetString(0);
                                string val = dataReaderLine2.GetString(1);
                                entityKeys.Add(new KeyValuePair<string, object>(key, val));

                            }
                            line.EntityKey = entityKeys;
                            dataReaderLine2.Close();

                            listLine.Add(line);
                        }
                        dataReaderLine.Close();

                        // SyncItems is always an array here, and it is empty when the pack has no
                        // lines.
                        result.SyncItems = listLine.ToArray();

                        try
                        {
                            sql = "SELECT Site_Id FROM SiteViewModel WHERE SyncPack_Id = " + result.PackNumber.ToString();
                            SQLiteCommand commandSite = new SQLiteCommand(sql, connection);
                            SQLiteDataReader dataReaderSite = commandSite.ExecuteReader();

                            while (dataReaderSite.Read())
                            {
                                // The list is created only when the first site row is read, which
                                // keeps Item2 null for packs without sites.
                                if (siteViewModel == null)
                                    siteViewModel = new List<string>();

                                siteViewModel.Add(dataReaderSite.GetString(0));

                            }
                            dataReaderSite.Close();
                        }
                        catch (Exception) { }
                    }

                    connection.Close();

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return Tuple.Create(result, siteViewModel);
        }
    }
}
