/*
 * Keeps the app's local data in a SQLite file, work.db, in the user's application-data folder:
 * technicians and login pins, processings with their resources, projects, work entries with their
 * breaks, work state, work timers with pauses, and a queue of requests with action, state and
 * send-error fields. One lazily created instance builds the tables when it is constructed. After
 * that each method opens its own connection, and the selects that assemble nested data call other
 * selects on further connections. Most values are interpolated into the SQL with quotes doubled by
 * Escape, and a few are bound as parameters. Many reads and deletes are scoped to
 * SessionManager.Instance.TechnicianId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace Work.Managers
{
    /// <summary>
    /// No connection is held between calls: each public method opens and disposes its own, so once
    /// the tables exist the methods can be called in any order. Work that has to be atomic is
    /// atomic only where a method uses a transaction on its own connection.
    /// </summary>
    class DbSqliteManager
    {
        /// <summary>
        /// Stays null until Instance is first read, and is then kept for the life of the process.
        /// </summary>
        private static DbSqliteManager _instance;

        /// <summary>
        /// Creates the shared manager on the first read. Because the constructor calls
        /// InitializeDb, that first read also creates the database file and any missing tables
        /// before any query runs.
        /// </summary>
        public static DbSqliteManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DbSqliteManager();
                }
                return _instance;
            }
        }

        /*
        TABLE SCHEMA
        */

        //Core
        private string _dataQueueTable = "dataQueue";
        /// <summary>
        /// Table names are spliced directly into the SQL text, so they must stay plain identifiers.
        /// The CREATE statements for technicianBreak and pauseTimes write their names literally, so
        /// renaming either field also means changing the name in its CREATE statement.
        /// </summary>
        private string _pauseTimesTable = "pauseTimes";
        private string _processingTable = "processing";
        private string _processingResourceTable = "processingResource";
        private string _projectTable = "project";
        private string _technicianTable = "technician";
        private string _technicianBreakTable = "technicianBreak";
        private string _technicianLoginPinTable = "technicianLoginPin";
        private string _technicianPinTable = "technicianPin";
        private string _technicianProjectTable = "technicianProject";
        private string _workDataTable = "workData";
        private string _workTimerTable = "workTimer";


        //Init variables
        private string _dbPath;
        /// <summary>
        /// Built once in the constructor from _dbPath, and used by every connection this class
        /// opens.
        /// </summary>
        private string _dbConnectionString;


        /// <summary>
        /// Places the database at work.db in the roaming application-data folder of the current
        /// user. InitializeDb then creates any missing tables. The constructor is public, so each
        /// extra instance repeats this step and works on the same file.
        /// </summary>
        public DbSqliteManager()
        {
            _dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "work.db");
            // Only Data Source is set, so the Microsoft.Data.Sqlite defaults apply. These include
            // read-write-create mode, which creates the file on first open, and connection
            // pooling, which DeleteDatabase clears.
            _dbConnectionString = string.Format(CultureInfo.InvariantCulture, "Data Source=" + _dbPath);
            InitializeDb();
        }

        /// <summary>
        /// Each CreateTable helper runs its statement through CreateCommand on a fresh connection.
        /// CREATE TABLE IF NOT EXISTS lets the whole run repeat on an existing file without
        /// touching its data. An existing table keeps its old columns, so a column added to a
        /// CREATE statement never reaches a file made earlier. The helpers return false on a
        /// SqliteException instead of throwing, so the closing message prints even when a table
        /// could not be created.
        /// </summary>
        public void InitializeDb()
        {
            using (var connection = new SqliteConnection(_dbConnectionString))
            {
                connection.Open();
                using (var cmd = new SqliteCommand(connection.ConnectionString))
                {
                    //DataQueue
                    CreateTableDataQueue();

                    //Table for technician
                    CreateTableTechnicianModel(cmd);
                    CreateTableTechnicianLoginPin(cmd);
                    CreateTableTechnicianId(cmd);

                    //Table for core
                    CreateTableProcessingModel(cmd);
                    CreateTableProcessingResource(cmd);
                    CreateTableProjectModel(cmd);
                    CreateTableTechnicianProjectRequest(cmd);
                    CreateTableTechnicianBreakModel(cmd);

                    //Table for data
                    CreateTableWorkData(cmd);
                    CreateTableWorkTimerModel(cmd);

                    //Table for pause times
                    CreateTablePauseTimes(cmd);

                    Console.WriteLine("Tables created");
                }
            }
        }

        /// <summary>
        /// Runs one statement that returns no rows, on its own short-lived connection. The
        /// parameters bind $name placeholders in queryString. Because every call has its own
        /// connection, a call made from inside another method's open connection or transaction is
        /// not part of that transaction.
        /// </summary>
        private void CreateCommand(string queryString, string sender, params SqliteParameter[] parameters)
        {
            using (var connection = new SqliteConnection(_dbConnectionString))
            {
                using (var command = new SqliteCommand(queryString, connection))
                {
                    command.Parameters.AddRange(parameters);
                    command.Connection.Open();
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a '...' SQL literal: O'Brien becomes
        /// O''Brien, which SQLite stores as O'Brien. Null stays null, and null interpolated into
        /// '{...}' gives '', so null text is stored as an empty string and read back as "". The
        /// inline Replace calls elsewhere do the same for non-null strings.
        /// </summary>
        private static string Escape(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        //DataQueueModel
        private bool CreateTableDataQueue()
        {
            try
            {
                // id is a text primary key, so a later INSERT OR REPLACE with the same id
                // overwrites the queued row rather than adding one.
                string queryString = "CREATE TABLE IF NOT EXISTS " + _dataQueueTable + "(id VARCHAR PRIMARY KEY, idTechnicianProjectRequest INTEGER, action INTEGER, state INTEGER, sendException VARCHAR)";

                CreateCommand(queryString, "CreateTableDataQueue");
                return true;
            }
            catch (SqliteException e)
            {
                // Every method here handles errors this way: only SqliteException is caught. It is
                // written to the console with the method's label, passed to App.TrackError, and
                // turned into a false, null, empty or -1 result, depending on the method. Other
                // exception types propagate to the caller.
                Console.WriteLine("Error CreateTableDataQueueDataQueue: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// model.Data must be non-null, because its Id is read for the parameter. The other values
        /// are interpolated: Id and SendException are quote-doubled, and Action and State go in
        /// unquoted. The row is keyed by model.Id, so saving a request with an existing Id replaces
        /// that row.
        /// </summary>
        public bool InsertDataQueueModel(DataQueueRequest model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = "INSERT OR REPLACE INTO " + _dataQueueTable + "(id, idTechnicianProjectRequest, action, state, sendException)" +
                            $"VALUES('{Escape(model.Id)}',$idTechnicianProjectRequest,{model.Action},{model.State},'{Escape(model.SendException)}')";

                        // The parameter name has to match the $idTechnicianProjectRequest
                        // placeholder in queryString exactly. CreateCommand binds it on its own
                        // connection, not on the one opened above.
                        CreateCommand(queryString, "InsertDataQueueModel", new SqliteParameter("$idTechnicianProjectRequest", model.Data.Id));
                        return true;
                    }
                }

            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertDataQueueModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //for performance purposes
        public bool InsertDataQueueModelList(Queue<DataQueueRequest> list)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // Every row goes through one command and one transaction, and
                        // Parameters.Clear before each row leaves only that row's binding. If any
                        // row throws, the transaction is disposed without Commit and SQLite rolls
                        // back the whole batch, so the queue is saved whole or not at all. The
                        // queue is only enumerated, not dequeued, so the caller's items stay in
                        // it.
                        using (var transaction = connection.BeginTransaction())
                        {
                            command.Transaction = transaction;
                            foreach (var item in list)
                            {
                                string queryString = "INSERT OR REPLACE INTO " + _dataQueueTable + "(id, idTechnicianProjectRequest, action, state, sendException)" +
                                    $"VALUES('{Escape(item.Id)}',$idTechnicianProjectRequest,{item.Action},{item.State},'{Escape(item.SendException)}')";

                                command.CommandText = queryString;
                                command.Parameters.Clear();
                                command.Parameters.AddWithValue("$idTechnicianProjectRequest", item.Data.Id);
                                command.ExecuteNonQuery();
                            }
                            transaction.Commit();
                            return true;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertDataQueueModelList: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Returns an empty queue when the table has no rows and null on a SqliteException, so
        /// callers must handle both. With no ORDER BY, the queue keeps the order in which SQLite
        /// returns the rows. The technician's work entries are loaded once before the loop, by a
        /// nested call on its own connection, and each row is matched against that list in memory.
        /// </summary>
        public Queue<DataQueueRequest> SelectDataQueueModelList()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand("SELECT * FROM " + _dataQueueTable, connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return new Queue<DataQueueRequest>();
                            }
                            var list = new List<DataQueueRequest>();
                            var technicianProjects = SelectTechnicianProjectRequestList(true);
                            while (reader.Read())
                            {
                                var model = new DataQueueRequest();
                                // Columns are read by position in CREATE order: 0 id, 2 action, 3
                                // state and 4 sendException. Column 1 is used only for the match
                                // below.
                                model.Id = reader.GetString(0);
                                model.Action = reader.GetInt32(2);
                                model.State = reader.GetInt32(3);
                                model.SendException = reader.GetString(4);
                                // Loads the linked work entry by its local Id, filtered by the
                                // technician in the current session. An entry owned by another
                                // technician, or one that no longer exists, leaves Data as null.
                                model.Data = technicianProjects?.FirstOrDefault(t => t.Id == reader.GetString(1));
                                list.Add(model);
                            }
                            return new Queue<DataQueueRequest>(list);
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectDataQueueModelList error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Empties the whole queue in one statement; an empty table still returns true.
        /// </summary>
        public bool DeleteDataQueue()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = "DELETE FROM " + _dataQueueTable;

                        CreateCommand(queryString, "DeleteDataQueue");
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteDataQueue: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //TechnicianModel
        private bool CreateTableTechnicianModel(SqliteCommand cmd)
        {
            try
            {
                // idTechnician is the integer primary key, so storing the same technician again
                // replaces the row.
                string queryString = "CREATE TABLE IF NOT EXISTS " + _technicianTable + "(idTechnician INTEGER PRIMARY KEY, message VARCHAR, response VARCHAR, lastname VARCHAR, address VARCHAR, city VARCHAR, birthday VARCHAR)";
                CreateCommand(queryString, "CreateTableTechnicianModel");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableTechnicianModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Text fields are quote-doubled, either inline or through Escape, which have the same
        /// effect. IdTechnician is written as a bare number. Birthday passes through Escape, so it
        /// is stored as its ToString text. An existing row for the same id is replaced whole.
        /// </summary>
        public bool InsertLoginModel(TechnicianModel model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        var lastname = model.Lastname?.Replace("'", "''");
                        var address = model.Address?.Replace("'", "''");
                        var city = model.City?.Replace("'", "''");

                        string queryString =
                            "INSERT OR REPLACE INTO " + _technicianTable + "(idTechnician, message, response, lastname, address, city, birthday)" +
                                    $"VALUES({model.IdTechnician},'{Escape(model.Message)}','{Escape(model.Response)}','{lastname}','{address}','{city}','{Escape(model.Birthday)}')";

                        CreateCommand(queryString, "InsertLoginModel");
                    }
                    return true;
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertLoginModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// With an id, the query filters to that technician; without one, it reads every stored
        /// technician. The loop copies each row into the same object, so when several rows come
        /// back the model holds only the one read last. No rows give null, and so does a
        /// SqliteException.
        /// </summary>
        public TechnicianModel SelectTechnician(int? idTechnician = null)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    string selectString;
                    if (idTechnician != null)
                    {
                        selectString = $"SELECT * FROM {_technicianTable} WHERE idTechnician = {idTechnician.Value}";
                    }
                    else
                    {
                        selectString = "SELECT * FROM " + _technicianTable;
                    }
                    using (var cmd = new SqliteCommand(selectString, connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return null;
                            }
                            var technician = new TechnicianModel();
                            while (reader.Read())
                            {
                                technician.IdTechnician = reader.GetInt32(0);
                                technician.Message = reader.GetString(1);
                                technician.Response = reader.GetString(2);
                                technician.Lastname = reader.GetString(3);
                                technician.Address = reader.GetString(4);
                                technician.City = reader.GetString(5);
                                technician.Birthday = reader.GetString(6);
                            }
                            return technician;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectTechnician error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Deletes by primary key. An id with no row is not an error, so the method still returns
        /// true.
        /// </summary>
        public bool DeleteTechnician(int idTechnician)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = $"DELETE FROM {_technicianTable} WHERE idTechnician = {idTechnician}";

                        CreateCommand(queryString, "DeleteTechnician");
                    }
                    return true;
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteTechnician: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //TechnicianLoginPin
        private bool CreateTableTechnicianLoginPin(SqliteCommand cmd)
        {
            try
            {
                // Holds the technician who last logged in with a pin. InsertTechnicianLoginPin
                // keeps it to a single row.
                string queryString = "CREATE TABLE IF NOT EXISTS " + _technicianLoginPinTable + "(idTechnician INTEGER PRIMARY KEY, pin VARCHAR)";

                CreateCommand(queryString, "CreateTableTechnicianLoginPin");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableTechnicianLoginPin: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Clears the table and then inserts, as two statements on separate connections, so at most
        /// one pin is kept. The two steps are not atomic: if the insert throws, the method returns
        /// false and the table is left empty. The plain INSERT depends on the delete first, because
        /// a second row with the same idTechnician would conflict on the key.
        /// </summary>
        public bool InsertTechnicianLoginPin(TechnicianLoginPin model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        //Delete old log in technician Pin
                        string queryString = "DELETE FROM " + _technicianLoginPinTable;
                        CreateCommand(queryString, "InsertTechnicianLoginPin");

                        //Insert new technician Pin
                        queryString = "INSERT INTO " + _technicianLoginPinTable + "(idTechnician, pin)" +
                                $"VALUES({model.IdTechnician},'{Escape(model.Pin)}')";

                        CreateCommand(queryString, "InsertTechnicianLoginPin");
                    }
                    return true;
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertTechnicianLoginPin: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Reads column 1, the pin. With the single row that InsertTechnicianLoginPin leaves, this
        /// is that row's pin. An empty table and a SqliteException both give the empty string, so
        /// the result alone does not tell them apart.
        /// </summary>
        public string SelectTechnicianLoginPin()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand("SELECT * FROM " + _technicianLoginPinTable, connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return string.Empty;
                            }
                            var pin = string.Empty;
                            while (reader.Read())
                            {
                                pin = reader.GetString(1);
                            }
                            return pin;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectTechnicianLoginPin error: " + e);
                App.TrackError(e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same read as SelectTechnicianLoginPin but takes column 0, the technician id. -1 stands
        /// for both an empty table and an error.
        /// </summary>
        public int SelectTechnicianLoginId()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand("SELECT * FROM " + _technicianLoginPinTable, connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return -1;
                            }
                            var id = -1;
                            while (reader.Read())
                            {
                                id = reader.GetInt32(0);
                            }
                            return id;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectTechnicianLoginId error: " + e);
                App.TrackError(e);
                return -1;
            }
        }

        /// <summary>
        /// Removes every row, so SelectTechnicianLoginPin then returns an empty string and
        /// SelectTechnicianLoginId returns -1.
        /// </summary>
        public bool DeleteTechnicianLoginPin()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        //Delete old log in technician Pin
                        string queryString = "DELETE FROM " + _technicianLoginPinTable;
                        CreateCommand(queryString, "DeleteTechnicianLoginPin");
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteTechnicianLoginPin: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //TechnicianPin
        private bool CreateTableTechnicianId(SqliteCommand cmd)
        {
            try
            {
                // Holds a single technician id, because InsertTechnicianId clears the table before
                // each insert.
                string queryString = "CREATE TABLE IF NOT EXISTS " + _technicianPinTable + "(idTechnician INTEGER PRIMARY KEY)";

                CreateCommand(queryString, "CreateTableTechnicianId");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableTechnicianId: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Uses the same delete-then-insert steps as InsertTechnicianLoginPin, on the technicianPin
        /// table. A failure after the delete returns false and leaves the table empty.
        /// </summary>
        public bool InsertTechnicianId(TechnicianId model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        //Delete old log in technician Pin
                        string queryString = "DELETE FROM " + _technicianPinTable;
                        CreateCommand(queryString, "InsertTechnicianId");

                        //Insert new technician Pin
                        queryString = "INSERT INTO " + _technicianPinTable + "(idTechnician)" +
                                $"VALUES({model.IdTechnician})";

                        CreateCommand(queryString, "InsertTechnicianId");
                    }
                    return true;
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertTechnicianId: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Removes every stored id; an already empty table still returns true.
        /// </summary>
        public bool DeleteTechnicianPin()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = "DELETE FROM " + _technicianPinTable;
                        CreateCommand(queryString, "DeleteTechnicianPin");
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteTechnicianPin: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //ProcessingModel
        private bool CreateTableProcessingModel(SqliteCommand cmd)
        {
            try
            {
                // No column is a primary key or unique, so INSERT OR REPLACE has no conflict to
                // resolve here and every insert adds a new row. Writing the same processing twice
                // leaves two rows until DeleteProcessingModelList empties the table.
                string queryString = "CREATE TABLE IF NOT EXISTS " + _processingTable + "(idProcessing INTEGER, idTechnician INTEGER, code VARCHAR, description VARCHAR)";

                CreateCommand(queryString, "CreateTableProcessingModel");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableProcessingModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Writes only the processing row. Its Resource list is not stored here, unlike in
        /// InsertProcessingModelList.
        /// </summary>
        public bool InsertProcessingModel(ProcessingModel model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        var description = model.Description?.Replace("'", "''");

                        string queryString =
                            "INSERT OR REPLACE INTO " + _processingTable + "(idProcessing, idTechnician, code, description)" +
                                    $"VALUES({model.IdProcessing},{model.Idtechnician},'{Escape(model.Code)}','{description}')";

                        CreateCommand(queryString, "InsertProcessingModel");
                    }
                    return true;
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertProcessingModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //to boost performance
        public bool InsertProcessingModelList(List<ProcessingModel> list)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // Each processing and all of its resources are written through one reused
                        // command inside one transaction, and any failure rolls back the whole
                        // list. item.Resource must be non-null, because it is enumerated directly.
                        // No parameters are used, so the command needs no Parameters.Clear between
                        // statements.
                        using (var transaction = connection.BeginTransaction())
                        {
                            command.Transaction = transaction;
                            foreach (var item in list)
                            {
                                var description = item.Description?.Replace("'", "''");

                                string queryString = "INSERT OR REPLACE INTO " + _processingTable + "(idProcessing, idTechnician, code, description)" +
                                    $"VALUES({item.IdProcessing},{item.Idtechnician},'{Escape(item.Code)}','{description}')";

                                command.CommandText = queryString;
                                command.ExecuteNonQuery();
                                // Each resource row stores item.IdProcessing as its owner, which
                                // is the column SelectProcessingResourceList filters on.
                                // idResource is the primary key, so a resource id listed under two
                                // processings ends up as one row, owned by the processing written
                                // last.
                                foreach (var re in item.Resource)
                                {
                                    queryString = "INSERT OR REPLACE INTO " + _processingResourceTable + "(idResource, idTechnician, code, description, idProcessing)" +
                                        $"VALUES({re.IdResource},{re.Idtechnician},'{Escape(re.CodeResource)}','{Escape(re.DescriptionResource)}',{item.IdProcessing})";
                                    command.CommandText = queryString;
                                    command.ExecuteNonQuery();
                                }
                            }
                            transaction.Commit();
                        }
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertProcessingModelList: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// For every processing row, a second query on a separate connection loads its resources,
        /// so n processings cost n + 1 queries. The resources are added to the Resource collection
        /// the new model already holds. An empty table gives an empty list, and a SqliteException
        /// gives null.
        /// </summary>
        public List<ProcessingModel> SelectProcessingModelList()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand("SELECT * FROM " + _processingTable, connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return new List<ProcessingModel>();
                            }
                            var processings = new List<ProcessingModel>();
                            while (reader.Read())
                            {
                                var processing = new ProcessingModel()
                                {
                                    IdProcessing = reader.GetInt32(0),
                                    Idtechnician = reader.GetInt32(1),
                                    Code = reader.GetString(2),
                                    Description = reader.GetString(3)
                                };
                                //Get resources
                                var resources = SelectProcessingResourceList(processing.IdProcessing);
                                foreach (var res in resources)
                                {
                                    processing.Resource.Add(res);
                                }
                                processings.Add(processing);
                            }
                            return processings;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectProcessingModelList error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Reads columns 0 to 3 only. idProcessing is used in the filter but is not copied to the
        /// models. An id with no resources gives an empty list, and an error gives null.
        /// </summary>
        public List<ProcessingResource> SelectProcessingResourceList(int idProcessing)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand($"SELECT * FROM {_processingResourceTable} WHERE idProcessing = {idProcessing}", connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return new List<ProcessingResource>();
                            }
                            var resources = new List<ProcessingResource>();
                            while (reader.Read())
                            {
                                resources.Add(new ProcessingResource()
                                {
                                    IdResource = reader.GetInt32(0),
                                    Idtechnician = reader.GetInt32(1),
                                    CodeResource = reader.GetString(2),
                                    DescriptionResource = reader.GetString(3)
                                });

                            }
                            return resources;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectProcessingResourceList error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Empties the processing table and then the resource table, as two separate statements. If
        /// the second one fails, false is returned with the processings already removed.
        /// </summary>
        public bool DeleteProcessingModelList()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = "DELETE FROM " + _processingTable;

                        CreateCommand(queryString, "DeleteProcessingModelList");

                        queryString = "DELETE FROM " + _processingResourceTable;

                        CreateCommand(queryString, "DeleteProcessingModelList");
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteProcessingModelList: " + e);
                App.TrackError(e);
                return false;
            }
        }

        private bool CreateTableProcessingResource(SqliteCommand cmd)
        {
            try
            {
                string queryString = "CREATE TABLE IF NOT EXISTS " + _processingResourceTable + "(idResource INTEGER PRIMARY KEY, idTechnician INTEGER, code VARCHAR, description VARCHAR, idProcessing INTEGER)";

                CreateCommand(queryString, "CreateTableProcessingResource");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableProcessingResource: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //ProjectModel
        private bool CreateTableProjectModel(SqliteCommand cmd)
        {
            try
            {
                // idProject is declared without a type and the table has no key, so INSERT OR
                // REPLACE here adds a row on every call rather than replacing one.
                string queryString = "CREATE TABLE IF NOT EXISTS " + _projectTable + "(idProject, idTechnician INTEGER, code VARCHAR, description VARCHAR, descriptionCustomer VARCHAR, active VARCHAR, note VARCHAR)";

                CreateCommand(queryString, "CreateTableProjectModel");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableProjectModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Idtechnician is the only value bound as a parameter. Everything else is interpolated,
        /// with text quote-doubled inline or through Escape, and IdProject written as a bare
        /// number.
        /// </summary>
        public bool InsertProjectModel(ProjectModel model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {

                        var description = model.Description?.Replace("'", "''");
                        var descriptionCustomer = model.DescriptionCustomer?.Replace("'", "''");
                        string queryString =
                            "INSERT OR REPLACE INTO " + _projectTable + "(idProject, idTechnician, code, description, descriptionCustomer, active, note)" +
                                    $"VALUES({model.IdProject},$idTechnician,'{Escape(model.Code)}','{description}','{descriptionCustomer}','{Escape(model.Active)}','{Escape(model.Note)}')";

                        // Without a technician the parameter stores NULL.
                        CreateCommand(queryString, "InsertProjectModel", new SqliteParameter("$idTechnician", (object)model.Idtechnician ?? DBNull.Value));
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertProjectModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //to boost performance
        public bool InsertProjectModelList(List<ProjectModel> list)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // The whole list is written in one transaction on one reused command, so
                        // any failing row rolls back all of them.
                        using (var transaction = connection.BeginTransaction())
                        {
                            command.Transaction = transaction;
                            foreach (var item in list)
                            {

                                var note = item.Note?.Replace("'", "''");
                                var description = item.Description?.Replace("'", "''");
                                var descriptionCustomer = item.DescriptionCustomer?.Replace("'", "''");
                                string queryString = "";
                                // A null Idtechnician would interpolate as nothing and leave an
                                // empty slot between the commas, so this branch leaves the column
                                // out. An omitted column with no default is stored as NULL, the
                                // same as the DBNull value InsertProjectModel binds.
                                if (item.Idtechnician == null)
                                {
                                    queryString = "INSERT OR REPLACE INTO " + _projectTable + "(idProject, code, description, descriptionCustomer, active, note)" +
                                    $"VALUES({item.IdProject},'{Escape(item.Code)}','{description}','{descriptionCustomer}','{Escape(item.Active)}','{note}')";
                                }
                                else
                                {
                                    queryString = "INSERT OR REPLACE INTO " + _projectTable + "(idProject, idTechnician, code, description, descriptionCustomer, active, note)" +
                                   $"VALUES({item.IdProject},{item.Idtechnician},'{Escape(item.Code)}','{description}','{descriptionCustomer}','{Escape(item.Active)}','{note}')";
                                }

                                command.CommandText = queryString;
                                command.ExecuteNonQuery();
                            }
                            transaction.Commit();
                            return true;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertProjectModelList: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Reads by position and skips column 1, so Idtechnician is never filled on the returned
        /// models. There is no technician filter, so every stored project is returned. An empty
        /// table gives an empty list, and an error gives null.
        /// </summary>
        public List<ProjectModel> SelectProjectList()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand("SELECT * FROM " + _projectTable, connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return new List<ProjectModel>();
                            }
                            var projects = new List<ProjectModel>();
                            while (reader.Read())
                            {
                                projects.Add(new ProjectModel()
                                {
                                    IdProject = reader.GetInt32(0),
                                    Code = reader.GetString(2),
                                    Description = reader.GetString(3),
                                    DescriptionCustomer = reader.GetString(4),
                                    Active = reader.GetString(5),
                                    Note = reader.GetString(6)
                                });

                            }
                            return projects;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectProjectList error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Empties the project table for all technicians in one statement.
        /// </summary>
        public bool DeleteProjectModelList()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = "DELETE FROM " + _projectTable;

                        CreateCommand(queryString, "DeleteProjectModelList");
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteProjectModelList: " + e);
                App.TrackError(e, "DeleteProcessingModelList");
                return false;
            }
        }

        //TechnicianProjectModel
        private bool CreateTableTechnicianProjectRequest(SqliteCommand cmd)
        {
            try
            {
                // Twenty-five columns, at positions 0 to 24, which both select methods read by
                // index, so a column added anywhere but the end shifts those indexes. id is the
                // text primary key the entry is saved under. idTechnicianProject is a separate
                // integer and is not unique. sent holds the text 'True' or 'False'.
                string queryString = $"CREATE TABLE IF NOT EXISTS {_technicianProjectTable}" +
                                     "(id VARCHAR PRIMARY KEY, action VARCHAR, token VARCHAR, app VARCHAR, idTechnicianProject INTEGER, " +
                                     "idTechnician INTEGER, idProject INTEGER, idProcessing INTEGER, idResource INTEGER, codeProcessing VARCHAR, " +
                                     "codeResource VARCHAR, codeProject VARCHAR, descriptionProcessing VARCHAR, descriptionResource VARCHAR, " +
                                     "descriptionProject VARCHAR, date VARCHAR, fromTime VARCHAR, toTime VARCHAR, time INTEGER, time2 INTEGER, note VARCHAR, " +
                                     "noteProject VARCHAR, updatedDate VARCHAR, updatedTime VARCHAR, sent TINYINT)";

                CreateCommand(queryString, "CreateTableTechnicianProjectRequest");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableTechnicianProjectRequest: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Filters on idTechnicianProject and the session technician, so an entry with the same
        /// number that belongs to another technician gives null. When several rows match, each one
        /// is built and loaded with its breaks in turn, and only the one read last is returned.
        /// </summary>
        public TechnicianProjectRequest SelectTechnicianProjectRequest(int idProjectTechnician)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand($"SELECT * FROM {_technicianProjectTable} WHERE idTechnicianProject = {idProjectTechnician} AND idTechnician = {SessionManager.Instance.TechnicianId}", connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return null;
                            }
                            var technicianProjectRequest = new TechnicianProjectRequest();
                            while (reader.Read())
                            {
                                // sent is stored as bool text, so only the exact string "True"
                                // reads as sent; any other text, including "False", gives false.
                                var sent = reader.GetString(24) == "True";
                                technicianProjectRequest = new TechnicianProjectRequest()
                                {
                                    Id = reader.GetString(0),
                                    Action = reader.GetString(1),
                                    Token = reader.GetString(2),
                                    App = reader.GetString(3),
                                    IdTechnicianProject = reader.GetInt32(4),
                                    IdTechnician = reader.GetInt32(5),
                                    IdProject = reader.GetInt32(6),
                                    IdProcessing = reader.GetInt32(7),
                                    IdResource = reader.IsDBNull(8) ? (int?)null : reader.GetInt32(8),
                                    CodeProcessing = reader.GetString(9),
                                    CodeResource = reader.GetString(10),
                                    CodeProject = reader.GetString(11),
                                    DescriptionProcessing = reader.GetString(12),
                                    DescriptionResource = reader.GetString(13),
                                    DescriptionProject = reader.GetString(14),
                                    Date = reader.GetString(15),
                                    FromTime = reader.GetString(16),
                                    ToTime = reader.GetString(17),
                                    Time = reader.GetInt32(18),
                                    Time2 = reader.GetInt32(19),
                                    Note = reader.GetString(20),
                                    NoteProject = reader.GetString(21),
                                    UpdatedDate = reader.GetString(22),
                                    UpdatedTime = reader.GetString(23),
                                    Sent = sent
                                };

                                //Break
                                var breaks = SelectTechnicianBreakModelList(technicianProjectRequest.Id);
                                // Breaks are looked up by the entry's local Id string, not by
                                // idTechnicianProject. The Break list is created when the model
                                // leaves it null, and the breaks are then appended to it.
                                if (technicianProjectRequest.Break == null)
                                {
                                    technicianProjectRequest.Break = new List<TechnicianBreakModel>();
                                }
                                foreach (var item in breaks)
                                {
                                    technicianProjectRequest.Break.Add(item);
                                }
                            }

                            return technicianProjectRequest;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectTechnicianProjectRequest error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// all = true returns every entry of the session technician and ignores sent; all = false
        /// adds a filter on sent. No rows give an empty list and a SqliteException gives null. The
        /// breaks of each entry come from a nested query on a separate connection.
        /// </summary>
        public List<TechnicianProjectRequest> SelectTechnicianProjectRequestList(bool all, bool sent = false)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    string queryRawText;
                    if (all == true)
                    {
                        queryRawText = $"SELECT * FROM {_technicianProjectTable} WHERE idTechnician = {SessionManager.Instance.TechnicianId}";
                    }
                    else
                    {
                        // sent is interpolated as bool text, the same way it is written. For
                        // example, SelectTechnicianProjectRequestList(false, true) ends its query
                        // with AND sent = 'True', which matches the rows saved with Sent set to
                        // true.
                        queryRawText = $"SELECT * FROM {_technicianProjectTable} WHERE idTechnician = {SessionManager.Instance.TechnicianId} AND sent = '{sent}'";
                    }
                    using (var cmd = new SqliteCommand(queryRawText, connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return new List<TechnicianProjectRequest>();
                            }
                            var technicianProjects = new List<TechnicianProjectRequest>();
                            while (reader.Read())
                            {
                                var isSent = reader.GetString(24) == "True";

                                var technicianProject = new TechnicianProjectRequest()
                                {
                                    Id = reader.GetString(0),
                                    Action = reader.GetString(1),
                                    Token = reader.GetString(2),
                                    App = reader.GetString(3),
                                    IdTechnicianProject = reader.GetInt32(4),
                                    IdTechnician = reader.GetInt32(5),
                                    IdProject = reader.GetInt32(6),
                                    IdProcessing = reader.GetInt32(7),
                                    IdResource = reader.IsDBNull(8) ? (int?)null : reader.GetInt32(8),
                                    CodeProcessing = reader.GetString(9),
                                    CodeResource = reader.GetString(10),
                                    CodeProject = reader.GetString(11),
                                    DescriptionProcessing = reader.GetString(12),
                                    DescriptionResource = reader.GetString(13),
                                    DescriptionProject = reader.GetString(14),
                                    Date = reader.GetString(15),
                                    FromTime = reader.GetString(16),
                                    ToTime = reader.GetString(17),
                                    Time = reader.GetInt32(18),
                                    Time2 = reader.GetInt32(19),
                                    Note = reader.GetString(20),
                                    NoteProject = reader.GetString(21),
                                    UpdatedDate = reader.GetString(22),
                                    UpdatedTime = reader.GetString(23),
                                    Sent = isSent
                                };

                                //SelectTechnicianBreakModel
                                var breaks = SelectTechnicianBreakModelList(technicianProject.Id);
                                // Breaks are appended to the Break list, which is created when it
                                // is missing, as for a single entry.
                                if (breaks != null && breaks.Count() > 0)
                                {
                                    if (technicianProject.Break == null)
                                    {
                                        technicianProject.Break = new List<TechnicianBreakModel>();
                                    }
                                    foreach (var item in breaks)
                                    {
                                        technicianProject.Break.Add(item);
                                    }
                                }

                                technicianProjects.Add(technicianProject);

                            }
                            return technicianProjects;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectTechnicianProjectRequestList error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Writes or replaces the entry row keyed by model.Id, then writes its breaks. REPLACE
        /// deletes the old row before inserting the new one, so an entry saved again with a null
        /// IdResource loses any resource id it had. The column lists put codeProject before
        /// codeResource, unlike the table; because the columns are named, the order only has to
        /// match the VALUES list.
        /// </summary>
        public bool InsertTechnicianProjectModel(TechnicianProjectRequest model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        var descriptionProcessing = model.DescriptionProcessing?.Replace("'", "''");
                        var descriptionProject = model.DescriptionProject?.Replace("'", "''");
                        var descriptionResource = model.DescriptionResource?.Replace("'", "''");
                        var note = model.Note?.Replace("'", "''");
                        var noteProject = model.NoteProject?.Replace("'", "''");
                        string queryString = "";
                        // A null IdResource would interpolate as nothing and leave an empty slot
                        // between the commas, so this branch leaves the column out. SQLite then
                        // stores NULL, which both selects read back as a null IdResource.
                        if (model.IdResource == null)
                        {
                            queryString = "INSERT OR REPLACE INTO " + _technicianProjectTable +
                                                                                "(id, action, token, app, idTechnicianProject, " +
                                                                                "idTechnician, idProject, idProcessing, codeProcessing, codeProject, " +
                                                                                "codeResource, descriptionResource, descriptionProcessing, descriptionProject, " +
                                                                                "date, fromTime, toTime, time, time2, note, noteProject, updatedDate, updatedTime, sent) " +
                                                $"VALUES('{Escape(model.Id)}','{Escape(model.Action)}','{Escape(model.Token)}','{Escape(model.App)}',{model.IdTechnicianProject}," +
                                                $"       {model.IdTechnician},{model.IdProject},{model.IdProcessing},'{Escape(model.CodeProcessing)}','{Escape(model.CodeProject)}'," +
                                                $"       '{Escape(model.CodeResource)}','{descriptionResource}','{descriptionProcessing}','{descriptionProject}'," +
                                                $"       '{Escape(model.Date)}','{Escape(model.FromTime)}','{Escape(model.ToTime)}',{model.Time},{model.Time2},'{note}','{noteProject}','{Escape(model.UpdatedDate)}','{Escape(model.UpdatedTime)}','{model.Sent}')";
                        }
                        else
                        {
                            queryString = "INSERT OR REPLACE INTO " + _technicianProjectTable +
                                                                                "(id, action, token, app, idTechnicianProject, " +
                                                                                "idTechnician, idProject, idProcessing, idResource, codeProcessing, codeProject, " +
                                                                                "codeResource, descriptionResource, descriptionProcessing, descriptionProject, " +
                                                                                "date, fromTime, toTime, time, time2, note, noteProject, updatedDate, updatedTime, sent) " +
                                                $"VALUES('{Escape(model.Id)}','{Escape(model.Action)}','{Escape(model.Token)}','{Escape(model.App)}',{model.IdTechnicianProject}," +
                                                $"       {model.IdTechnician},{model.IdProject},{model.IdProcessing},{model.IdResource},'{Escape(model.CodeProcessing)}','{Escape(model.CodeProject)}'," +
                                                $"       '{Escape(model.CodeResource)}','{descriptionResource}','{descriptionProcessing}','{descriptionProject}'," +
                                                $"       '{Escape(model.Date)}','{Escape(model.FromTime)}','{Escape(model.ToTime)}',{model.Time},{model.Time2},'{note}','{noteProject}','{Escape(model.UpdatedDate)}','{Escape(model.UpdatedTime)}','{model.Sent}')";
                        }

                        CreateCommand(queryString, "InsertTechnicianProjectModel");

                        // An empty list is created so the break insert below always has something
                        // to enumerate. The model keeps the new list afterwards.
                        if (model.Break == null)
                        {
                            model.Break = new List<TechnicianBreakModel>();
                        }

                        // Breaks are stored against the entry's local Id, the key they are read
                        // back by, and they are written after the entry row itself.
                        InsertTechnicianBreakModelList(model.Break.ToList(), model.Id);
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertTechnicianProjectModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Deletes every row with this idTechnicianProject, whichever technician it belongs to,
        /// because the session filter is not applied here. A number with no rows still returns
        /// true.
        /// </summary>
        public bool DeleteTechnicianProjectModel(int idTechnicianProject)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = $"DELETE FROM {_technicianProjectTable} WHERE idTechnicianProject = {idTechnicianProject}";

                        CreateCommand(queryString, "DeleteTechnicianProjectModel");
                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteTechnicianProjectModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// A null list counts as success and writes nothing. The statements match those in
        /// InsertTechnicianProjectModel, including the branch on IdResource, but they run on one
        /// reused command inside one transaction.
        /// </summary>
        public bool InsertTechnicianProjectModelList(List<TechnicianProjectRequest> list)
        {
            if (list == null)
                return true;

            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        using (var transaction = connection.BeginTransaction())
                        {
                            
                            command.Transaction = transaction;
                            
                            // Every entry is written inside one transaction. Breaks go through
                            // InsertTechnicianBreakModelList, which writes on separate connections,
                            // so they are written once that transaction is committed.
                            foreach (var item in list)
                            {
                                var descriptionProcessing = item.DescriptionProcessing?.Replace("'", "''");
                                var descriptionProject = item.DescriptionProject?.Replace("'", "''");
                                var descriptionResource = item.DescriptionResource?.Replace("'", "''");
                                var note = item.Note?.Replace("'", "''");
                                var noteProject = item.NoteProject?.Replace("'", "''");
                                string queryString = "";
                                if (item.IdResource == null)
                                {
                                    queryString = "INSERT OR REPLACE INTO " + _technicianProjectTable +
                                                                                   "(id, action, token, app, idTechnicianProject, " +
                                                                                   "idTechnician, idProject, idProcessing, codeProcessing, codeProject, " +
                                                                                   "codeResource, descriptionResource, descriptionProcessing, descriptionProject, " +
                                                                                   "date, fromTime, toTime, time, time2, note, noteProject, updatedDate, updatedTime, sent) " +
                                                   $"VALUES('{Escape(item.Id)}','{Escape(item.Action)}','{Escape(item.Token)}','{Escape(item.App)}',{item.IdTechnicianProject}," +
                                                   $"       {item.IdTechnician},{item.IdProject},{item.IdProcessing},'{Escape(item.CodeProcessing)}','{Escape(item.CodeProject)}'," +
                                                   $"       '{Escape(item.CodeResource)}','{descriptionResource}','{descriptionProcessing}','{descriptionProject}'," +
                                                   $"       '{Escape(item.Date)}','{Escape(item.FromTime)}','{Escape(item.ToTime)}',{item.Time},{item.Time2},'{note}','{noteProject}','{Escape(item.UpdatedDate)}','{Escape(item.UpdatedTime)}','{item.Sent}')";
                                }
                                else
                                {
                                    queryString = "INSERT OR REPLACE INTO " + _technicianProjectTable +
                                                                                   "(id, action, token, app, idTechnicianProject, " +
                                                                                   "idTechnician, idProject, idProcessing, idResource, codeProcessing, codeProject, " +
                                                                                   "codeResource, descriptionResource, descriptionProcessing, descriptionProject, " +
                                                                                   "date, fromTime, toTime, time, time2, note, noteProject, updatedDate, updatedTime, sent) " +
                                                   $"VALUES('{Escape(item.Id)}','{Escape(item.Action)}','{Escape(item.Token)}','{Escape(item.App)}',{item.IdTechnicianProject}," +
                                                   $"       {item.IdTechnician},{item.IdProject},{item.IdProcessing},{item.IdResource},'{Escape(item.CodeProcessing)}','{Escape(item.CodeProject)}'," +
                                                   $"       '{Escape(item.CodeResource)}','{descriptionResource}','{descriptionProcessing}','{descriptionProject}'," +
                                                   $"       '{Escape(item.Date)}','{Escape(item.FromTime)}','{Escape(item.ToTime)}',{item.Time},{item.Time2},'{note}','{noteProject}','{Escape(item.UpdatedDate)}','{Escape(item.UpdatedTime)}','{item.Sent}')";
                                }

                                command.CommandText = queryString;
                                command.ExecuteNonQuery();

                                // Null Break lists are replaced with empty ones during this first
                                // pass, so the loop after Commit can call ToList on every item.
                                // Callers see the new empty lists on their models.
                                if (item.Break == null)
                                {
                                    item.Break = new List<TechnicianBreakModel>();
                                }

                            }
                            // If any entry fails before this point, the transaction rolls back and
                            // no breaks are written. After the commit the entries stay, even if a
                            // later break write fails, because each break list is written on its
                            // own connections.
                            transaction.Commit();
                            foreach (var item in list)
                            {
                                InsertTechnicianBreakModelList(item.Break.ToList(), item.Id);
                            }
                            return true;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertTechnicianProjectModelList: " + e);
                App.TrackError(e);
                return false;
            }
        }

        //TechnicianBreak
        private bool CreateTableTechnicianBreakModel(SqliteCommand cmd)
        {
            try
            {
                // id is the break's primary key, so saving the same break again replaces it,
                // including its idTechnicianProject link. The selects filter on
                // idTechnicianProject, which holds the entry's local Id text.
                string queryString = "CREATE TABLE IF NOT EXISTS technicianBreak(id VARCHAR PRIMARY KEY, idProjectRequest VARCHAR, time INTEGER, start VARCHAR, end VARCHAR,idTechnicianProject VARCHAR)";

                CreateCommand(queryString, "CreateTableTechnicianBreakModel");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableTechnicianBreakModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// A null list counts as success. Every break row gets the given idTechnicianProject, the
        /// local Id of its entry, whatever the break item itself holds.
        /// </summary>
        public bool InsertTechnicianBreakModelList(List<TechnicianBreakModel> list, string idTechnicianProject)
        {
            if (list == null)
                return true;

            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        // Each break is its own statement on its own connection, with no
                        // transaction around the list, so a failure part way through leaves the
                        // earlier breaks stored. Time is written as a bare number, and Start and
                        // End as quote-doubled text.
                        foreach (var item in list)
                        {
                            string queryString = "INSERT OR REPLACE INTO " + _technicianBreakTable +
                                                 "(id, idProjectRequest, time, start, end, idTechnicianProject) " +
                                                 $"VALUES('{Escape(item.Id)}','{Escape(item.IdProjectRequest)}',{item.Time},'{Escape(item.Start)}','{Escape(item.End)}',$idTechnicianProject)";

                            CreateCommand(queryString, "InsertTechnicianBreakModelList", new SqliteParameter("$idTechnicianProject", idTechnicianProject));
                        }

                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertTechnicianBreakModelList: " + e);
                App.TrackError(e, "InsertTechnicianProjectModelList");
                return false;
            }
        }

        /// <summary>
        /// Matches on the entry's local Id, quote-doubled into the literal. idProjectRequest is
        /// read back, but the idTechnicianProject column is not copied to the models. No match
        /// gives an empty list, and a SqliteException gives null.
        /// </summary>
        public List<TechnicianBreakModel> SelectTechnicianBreakModelList(string idTechnicianProject)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand("SELECT * FROM " + _technicianBreakTable + " WHERE idTechnicianProject = '" + Escape(idTechnicianProject) + "'", connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return new List<TechnicianBreakModel>();
                            }
                            var breaks = new List<TechnicianBreakModel>();
                            while (reader.Read())
                            {
                                breaks.Add(new TechnicianBreakModel()
                                {
                                    Id = reader.GetString(0),
                                    IdProjectRequest = reader.GetString(1),
                                    Time = reader.GetInt32(2),
                                    Start = reader.GetString(3),
                                    End = reader.GetString(4)
                                });

                            }
                            return breaks;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectTechnicianBreakModelList error: " + e);
                App.TrackError(e, "SelectTechnicianProjectRequestList");
                return null;
            }
        }

        //WorkDataModel
        private bool CreateTableWorkData(SqliteCommand cmd)
        {
            try
            {
                // One row per work-state record, keyed by a text id, storing the technician it
                // belongs to and whether that technician is working.
                string queryString = "CREATE TABLE IF NOT EXISTS " + _workDataTable + "(id VARCHAR PRIMARY KEY, idTechnician INTEGER, isWorking TINYINT)";

                CreateCommand(queryString, "CreateTableWorkData");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableWorkData: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// model.Technician must be set, because its IdTechnician is read directly. A row with the
        /// same Id is replaced.
        /// </summary>
        public bool InsertWorkData(WorkDataModel model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = "INSERT OR REPLACE INTO " + _workDataTable + "(id, idTechnician, isWorking)" +
                                        $"VALUES('{Escape(model.Id)}',{model.Technician.IdTechnician},{model.IsWorking})";

                        CreateCommand(queryString, "InsertWorkData");
                    }
                    return true;
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertWorkData: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Returns a new WorkDataModel, never null, both when the session technician has no row and
        /// on a SqliteException, so callers have to check its fields. If several rows exist, the
        /// row read last sets Id and IsWorking.
        /// </summary>
        public WorkDataModel SelectWorkData()
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand($"SELECT * FROM {_workDataTable} WHERE idTechnician = {SessionManager.Instance.TechnicianId}", connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return new WorkDataModel();
                            }
                            var workData = new WorkDataModel();
                            while (reader.Read())
                            {
                                workData.Id = reader.GetString(0);
                                // The technician is loaded again from the stored id through
                                // SelectTechnician, on a second connection while this reader is
                                // still open. If that technician has no row, Technician is left
                                // null.
                                workData.Technician = SelectTechnician(reader.GetInt32(1));
                                workData.IsWorking = reader.GetBoolean(2);
                            }

                            // The session technician's sent and unsent entries come from two
                            // separate filtered queries. They are appended to WorkSent and
                            // WorkToSend, each of which is created first when it is null.
                            var workSent = SelectTechnicianProjectRequestList(false, true);
                            var workToSend = SelectTechnicianProjectRequestList(false, false);
                            if (workData.WorkSent == null)
                            {
                                workData.WorkSent = new List<TechnicianProjectRequest>();
                            }
                            foreach (var item in workSent)
                            {
                                workData.WorkSent.Add(item);
                            }

                            if (workData.WorkToSend == null)
                            {
                                workData.WorkToSend = new List<TechnicianProjectRequest>();
                            }
                            foreach (var item in workToSend)
                            {
                                workData.WorkToSend.Add(item);
                            }

                            return workData;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectWorkData error: " + e);
                App.TrackError(e);
                return new WorkDataModel();
            }

        }

        /// <summary>
        /// Without a model, the method empties workData and the whole technicianProject table, for
        /// all technicians. With a model, it deletes each listed entry by its local Id and then the
        /// model's own workData row. WorkToSend and WorkSent must both be non-null. Entries not
        /// listed on the model are kept.
        /// </summary>
        public bool DeleteWorkData(WorkDataModel model = null)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        if (model == null)
                        {
                            string queryString = "DELETE FROM " + _workDataTable;

                            CreateCommand(queryString, "DeleteWorkData");

                            queryString = "DELETE FROM " + _technicianProjectTable;

                            CreateCommand(queryString, "DeleteWorkData");
                        }
                        else
                        {
                            var queryString = "";
                            foreach (var item in model.WorkToSend)
                            {
                                // Each delete is one statement on one connection, with no
                                // transaction, so a failure midway leaves the earlier deletes in
                                // place.
                                queryString = "DELETE FROM " + _technicianProjectTable + " WHERE id = '" + Escape(item.Id) + "'";
                                CreateCommand(queryString, "DeleteWorkData");
                            }
                            foreach (var item in model.WorkSent)
                            {
                                queryString = "DELETE FROM " + _technicianProjectTable + " WHERE id = '" + Escape(item.Id) + "'";
                                CreateCommand(queryString, "DeleteWorkData");
                            }
                            queryString = "DELETE FROM " + _workDataTable + " WHERE id = '" + Escape(model.Id) + "'";
                            CreateCommand(queryString, "DeleteWorkData");
                        }

                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteWorkData: " + e);
                App.TrackError(e);
                return false;
            }
        }

        private bool CreateTableWorkTimerModel(SqliteCommand cmd)
        {
            try
            {
                // Times are stored as text in the round-trip format written by
                // InsertWorkTimerData. The table has both idResource and idProcessingResource: the
                // insert fills idResource from ResourceId and idProcessingResource from
                // ProcessingResourceId. SelectWorkTimerData filters on and reads only
                // idProcessingResource.
                string queryString = "CREATE TABLE IF NOT EXISTS " + _workTimerTable + "(id VARCHAR PRIMARY KEY, createdAt DATETIME, updatedAt DATETIME, " +
                    "idTechnician INTEGER, idProcessing INTEGER, idProcessingResource INTEGER, idProject INTEGER, idResource INTEGER, startTime DATETIME, endTime DATETIME, " +
                    "pauseDateTime DATETIME, workStarted TINYINT, workPaused TINYINT, " +
                    "workCompleted TINYINT)";

                CreateCommand(queryString, "CreateTableWorkTimerModel");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTableWorkTimerModel: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Technician must be set on the model. When ProcessingResourceId is null, the
        /// idProcessingResource column is left out of the insert.
        /// </summary>
        public bool InsertWorkTimerData(WorkTimerModel model)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        // Times are written with the "o" format, ISO 8601 with offset. A null time
                        // interpolates as an empty string, so it is stored as '' and read back as
                        // null by ReadDateTime.
                        string queryString = "";
                        // A null ProcessingResourceId would interpolate as nothing and break the
                        // VALUES list. The other branch therefore leaves the column out, and it is
                        // stored as NULL.
                        if (model.ProcessingResourceId != null)
                        {
                            queryString = "INSERT OR REPLACE INTO " + _workTimerTable + "(id, createdAt, updatedAt, " +
                                        "idTechnician, idProcessing, idResource, idProcessingResource, idProject, startTime, endTime, pauseDateTime, " +
                                        "workStarted, workPaused, workCompleted)" +
                                        $"VALUES('{Escape(model.Id)}','{model.CreatedAt:o}','{model.UpdatedAt:o}'," +
                                        $"       {model.Technician.IdTechnician},{model.ProcessingId},{model.ResourceId}, {model.ProcessingResourceId},{model.ProjectId},'{model.StartTime:o}','{model.EndTime:o}','{model.PauseDateTime:o}'," +
                                        $"       {model.WorkStarted},{model.WorkPaused},{model.WorkCompleted})";
                        }
                        else
                        {
                            queryString = "INSERT OR REPLACE INTO " + _workTimerTable + "(id, createdAt, updatedAt, " +
                                              "idTechnician, idProcessing, idResource, idProject, startTime, endTime, pauseDateTime, " +
                                              "workStarted, workPaused, workCompleted)" +
                                              $"VALUES('{Escape(model.Id)}','{model.CreatedAt:o}','{model.UpdatedAt:o}'," +
                                              $"       {model.Technician.IdTechnician},{model.ProcessingId},{model.ResourceId},{model.ProjectId},'{model.StartTime:o}','{model.EndTime:o}','{model.PauseDateTime:o}'," +
                                              $"       {model.WorkStarted},{model.WorkPaused},{model.WorkCompleted})";
                        }
                        CreateCommand(queryString, "InsertWorkTimerData");

                        // The list is created on the model when it is missing, so a timer with no
                        // pauses writes only its own row.
                        if (model.PauseTimes == null)
                        {
                            model.PauseTimes = new List<RealmDictionary>();
                        }

                        // Each pause is stored as a row keyed by its own Id and linked to the
                        // timer by model.Id. Key goes into startTime and Value into endTime, which
                        // SelectPauseTimes maps back the same way.
                        foreach (var item in model.PauseTimes)
                        {
                            queryString = "INSERT OR REPLACE INTO " + _pauseTimesTable + "(id, idWorkTimer, startTime, endTime)" +
                                        "VALUES('" + item.Id + "','" + model.Id + "','" + item.Key + "','" + item.Value + "')";
                            CreateCommand(queryString, "InsertWorkTimerData");
                        }

                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error InsertWorkTimerData: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// When resourceId is null the resource is not part of the filter, so a timer with any
        /// resource matches. Returns null when nothing matches. Times are written in the round-trip
        /// format, which reads back the same in any culture.
        /// </summary>
        public WorkTimerModel SelectWorkTimerData(int projectId, int? resourceId, int processingId, int technicianId)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    string queryText;
                    if (resourceId != null)
                    {
                        queryText = $"SELECT * FROM {_workTimerTable} WHERE idProject = {projectId} AND idProcessingResource = {resourceId.Value} AND idProcessing = {processingId} AND idTechnician = {technicianId}";
                    }
                    else {
                        queryText = $"SELECT * FROM {_workTimerTable} WHERE idProject = {projectId} AND idProcessing = {processingId} AND idTechnician = {technicianId}";
                    }
                    using (var cmd = new SqliteCommand(queryText, connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return null;
                            }
                            var workTimerModel = new WorkTimerModel();
                            // If several timers match, for example two resources when resourceId
                            // is null, each row overwrites the same model and only the one read
                            // last is returned. idTechnician at 3 and idResource at 7 are not
                            // read; Technician is reloaded from technicianId through
                            // SelectTechnician.
                            while (reader.Read())
                            {
                                workTimerModel.Id = reader.GetString(0);
                                // CreatedAt and UpdatedAt are cast from the nullable result, so
                                // their columns must hold a time. StartTime, EndTime and
                                // PauseDateTime may be empty and then come back null.
                                workTimerModel.CreatedAt = (DateTimeOffset)ReadDateTime(reader, 1);
                                workTimerModel.UpdatedAt = (DateTimeOffset)ReadDateTime(reader, 2);
                                workTimerModel.ProcessingId = reader.GetInt32(4);
                                workTimerModel.ProcessingResourceId = reader.IsDBNull(5) ? (int?)null : reader.GetInt32(5);
                                workTimerModel.ProjectId = reader.GetInt32(6);
                                workTimerModel.StartTime = ReadDateTime(reader, 8);
                                workTimerModel.EndTime = ReadDateTime(reader, 9);
                                workTimerModel.PauseDateTime = ReadDateTime(reader, 10);
                                workTimerModel.WorkStarted = reader.GetBoolean(11);
                                workTimerModel.WorkPaused = reader.GetBoolean(12);
                                workTimerModel.WorkCompleted = reader.GetBoolean(13);
                                workTimerModel.Technician = SelectTechnician(technicianId);
                            }

                            if (workTimerModel.PauseTimes == null)
                            {
                                workTimerModel.PauseTimes = new List<RealmDictionary>();
                            }
                            // The list is cleared before loading, so the returned list holds
                            // exactly the pauses stored under this timer's id.
                            workTimerModel.PauseTimes.Clear();
                            var pauseTimes = SelectPauseTimes(workTimerModel.Id);
                            foreach (var item in pauseTimes)
                            {
                                workTimerModel.PauseTimes.Add(item);
                            }

                            return workTimerModel;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectWorkTimerData error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// NULL and the empty string, which a null time becomes when it is written, both give null;
        /// any other text is parsed. Text in the "o" format, as InsertWorkTimerData writes it,
        /// carries its own offset, so the parsed value keeps the offset it was written with.
        /// </summary>
        private static DateTimeOffset? ReadDateTime(SqliteDataReader reader, int column)
        {
            var text = reader.IsDBNull(column) ? null : reader.GetString(column);
            return string.IsNullOrEmpty(text) ? (DateTimeOffset?)null : DateTimeOffset.Parse(text, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Removes every timer of this project for the session technician, whatever its processing
        /// or resource. A project with no timers still returns true.
        /// </summary>
        public bool DeleteWorkTimerData(int idProject)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand(connection.ConnectionString))
                    {
                        string queryString = $"DELETE FROM {_workTimerTable} WHERE idProject = {idProject} AND idTechnician = {SessionManager.Instance.TechnicianId}";
                        CreateCommand(queryString, "DeleteWorkTimerData");

                        return true;
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error DeleteWorkTimerData: " + e);
                App.TrackError(e);
                return false;
            }
        }

        private bool CreateTablePauseTimes(SqliteCommand cmd)
        {
            try
            {
                // Pause times are kept as text, exactly as the pause's Key and Value provide them;
                // nothing here converts them to or from dates.
                string queryString = "CREATE TABLE IF NOT EXISTS pauseTimes(id VARCHAR PRIMARY KEY, idWorkTimer VARCHAR, startTime VARCHAR, endTime VARCHAR)";

                CreateCommand(queryString, "CreateTablePauseTimes");
                return true;
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error CreateTablePauseTimes: " + e);
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds each pause with Id, with Key from startTime and with Value from endTime. The
        /// idWorkTimer column is used only as the filter. No match gives an empty list, and a
        /// SqliteException gives null.
        /// </summary>
        public List<RealmDictionary> SelectPauseTimes(string workTimerId)
        {
            try
            {
                using (var connection = new SqliteConnection(_dbConnectionString))
                {
                    connection.Open();
                    using (var cmd = new SqliteCommand("SELECT * FROM " + _pauseTimesTable + " WHERE idWorkTimer = '" + Escape(workTimerId) + "'", connection))
                    {
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (!reader.HasRows)
                            {
                                return new List<RealmDictionary>();
                            }
                            var pauseTimes = new List<RealmDictionary>();
                            while (reader.Read())
                            {
                                pauseTimes.Add(new RealmDictionary()
                                {
                                    Id = reader.GetString(0),
                                    Key = reader.GetString(2),
                                    Value = reader.GetString(3)
                                });

                            }
                            return pauseTimes;
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("SelectPauseTimes error: " + e);
                App.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Removes the file only; if it is missing, nothing happens. The instance keeps its
        /// connection string, and the tables are not recreated here. The next connection opened
        /// would create an empty file, so InitializeDb has to run again before any table is used.
        /// </summary>
        public void DeleteDatabase()
        {
            try
            {
                if (File.Exists(_dbPath))
                {
                    // Pooled connections would go on writing to the deleted file.
                    SqliteConnection.ClearAllPools();
                    File.Delete(_dbPath);
                }
            }
            catch (SqliteException e)
            {
                Console.WriteLine("Error dropping database: " + e);
                App.TrackError(e);
            }
        }
    }
}
