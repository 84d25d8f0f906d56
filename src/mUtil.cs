/*
 * Holds process-wide settings in static classes and gives database access to PostgreSQL through
 * one Npgsql connection. It also has Windows UI helpers and small conversion utilities. Connection
 * settings are read from the registry by GetRegParamsPg. TprnImport may then overwrite host and
 * database from a TPRN file or the command line. GetConStringPg builds sCnstr from them, and it
 * must run before a SqlHelperPG is created, because the helper copies sCnstr once, when it is
 * constructed. Every SqlHelperPG method catches its own exceptions, logs them to a daily file and
 * shows a message box. It then returns 0, null or nothing instead of throwing.
 */
using System.Text;
using Microsoft.Win32;
using System.IO;
using System;
using System.Windows.Forms;
using System.Configuration;
using System.Linq;
using Npgsql;
using System.Data;


namespace PostgreSQLTEst
{
    /// <summary>
    /// Static fields shared by the whole process. The connection fields below are written by the
    /// registry readers and the TPRN importers, and GetConStringPg combines them into sCnstr.
    /// </summary>
    public static class AppParameters
    {
        public static string sStartupPath = "";
        public static string bcamPath = "";
        public static int iImageCol = 3;
        public static int iPageLeft = 50;
        public static int iPageTop = 50;
        public static int iPageRight = 50;
        public static int iPageBottom = 50;
        public static int iTipLabel = 0;
        public static bool bSkupne = true;
        public static bool bDelete = false;
        public static bool bTrcLog = false;
        /// <summary>
        /// WriteErrorLog joins the log file name to this folder by plain string concatenation, so
        /// the value must end with a backslash.
        /// </summary>
        public static string sDflDir = @"C:\1XSERVIS\SqlErrorLogPG\";
        /// <summary>
        /// Filled by GetConStringPg. Each SqlHelperPG copies it when constructed, so a later change
        /// reaches only helpers created afterwards.
        /// </summary>
        public static string sCnstr = "";
        public static string szHost = "";
        public static string szDatabase = "";
        /// <summary>
        /// GetConStringPg appends a suffix to this value in place unless it equals the default
        /// value. SetRegParamsPg then stores whatever this field holds at that moment.
        /// </summary>
        public static string szSfr = "";
        public static string szUid = "";
        public static string szPort = "";
    }

    /// <summary>
    /// Import parameters for one print job. TprnImport fills them from line positions of a TPRN
    /// file, or CreateTprnImportDirect fills them from command-line arguments.
    /// </summary>
    public static class TprnParameters
    {
        public static string szIdModul = "";
        public static string szIdDocument = "";
        /// <summary>
        /// Full path of the TPRN file that was read. It is empty when the parameters came from the
        /// arguments.
        /// </summary>
        public static string szFile = "";
        public static string szHost = "";
        public static string szDatabase = "";
        public static string szDatumOd = "";
        public static string szDatumDo = "";
        public static string szDocOd = "";
        public static string szDocDo = "";
        public static string szDesc1 = "";
        public static string szDesc2 = "";
        public static string szText0 = "";
        public static string szText1 = "";
        public static string szText2 = "";
        public static string szText3 = "";
        public static string szText4 = "";
        public static string szText5 = "";
        public static string szText6 = "";
        public static string szText7 = "";
        public static string szText8 = "";
        public static string szText9 = "";
        public static string szOperater = "";
        public static string szIdOper = "";
        public static string szDate = "";
        public static string szMjeTroska = "";
        public static string szMtOpis = "";
        public static string szSifFirme = "";
        public static string szFirmaVlasnik = "";
        public static string szFirmaVl2 = "";
        public static string szProm = "";
        public static string szToDo = "";
        public static string szLang = "";
        public static string szMKD = "";
        /// <summary>
        /// On the argument path this holds the text after the first '/' in the first argument read.
        /// </summary>
        public static string szStr1 = "";
        /// <summary>
        /// On the argument path this is "Local" when the second argument read starts with an
        /// uppercase 'B', and empty otherwise.
        /// </summary>
        public static string szStr2 = "";
        public static string szStr3 = "";
        public static string szStr4 = "";
    }

    /// <summary>
    /// Wraps one connection, one current command and at most one open transaction. Callers must
    /// call OpenConnection before any Execute method. Failures never reach the caller as
    /// exceptions: they are logged and shown, and a default value is returned.
    /// </summary>
    public class SqlHelperPG
    {
        /// <summary>
        /// Copied from AppParameters.sCnstr at construction. Setting ConnectionString changes only
        /// what the next OpenConnection uses.
        /// </summary>
        private string connectionString = AppParameters.sCnstr;

        private NpgsqlConnection connection = null;
        private NpgsqlCommand command = null;
        /// <summary>
        /// Non-null only between BeginTransaction and a successful commit or rollback.
        /// PrepareCommand enlists every command in it.
        /// </summary>
        private NpgsqlTransaction transaction = null;

        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        /// <summary>
        /// The setter swaps in another connection without closing the old one and without touching
        /// the transaction field.
        /// </summary>
        public NpgsqlConnection Connection
        {
            get { return this.connection; }
            set { connection = value; }
        }


        private static void SendMailOnError(Exception ex) {
        }

        /// <summary>
        /// Appends an entry to a file named after the current day, as yyyyMMdd.log, in sDflDir, and
        /// creates the folder if it is missing. The time is written without zero padding, so an
        /// error at 09:05 is logged as "Error Time: 9:5". The date appears only in the file name.
        /// </summary>
        private static void WriteErrorLog(Exception ex)
        {
            try
            {
                string logFolder = AppParameters.sDflDir;
                DirectoryInfo logFolderInfo = new DirectoryInfo(logFolder);
                if (!logFolderInfo.Exists)
                {
                    logFolderInfo.Create();
                }
                StringBuilder errorInfo = new StringBuilder();
                errorInfo.Append("Error Time: ").Append(DateTime.Now.Hour).Append(":").Append(DateTime.Now.Minute).Append(Environment.NewLine);
                errorInfo.Append("Error Message: ").Append(ex.Message).Append(Environment.NewLine);
                errorInfo.Append("Stack Trace: ").Append(Environment.NewLine).Append(ex.StackTrace).Append(Environment.NewLine);
                errorInfo.Append("------------------------------------------------------------------------------").Append(Environment.NewLine).Append(Environment.NewLine);
                string fileName = DateTime.Now.ToString("yyyyMMdd");
                // The second argument, true, opens the file in append mode, so all errors of one
                // day go into the same file.
                StreamWriter writer = new StreamWriter(logFolder + fileName + ".log", true);
                writer.WriteLine(errorInfo.ToString());
                writer.Flush();
                writer.Close();
            }
            catch (Exception exx)
            {
                // A failure to write the log is reported separately, before the original error is
                // shown.
                System.Windows.Forms.MessageBox.Show(exx.Message);
            }
            // This line is outside the try, so the original message is shown even when logging
            // failed. Every caught error therefore stops the user with a modal box.
            System.Windows.Forms.MessageBox.Show(ex.Message);
        }

        /// <summary>
        /// Adds the given parameters to the current command, so PrepareCommand must have created it
        /// first. If an exception occurs partway through, it is logged and the remaining parameters
        /// are not attached, but the command can still run.
        /// </summary>
        private void AttachParameters(NpgsqlParameter[] commandParameters)
        {
            try
            {
                foreach (NpgsqlParameter parameter in commandParameters)
                {
                    // A null value, and any value whose text form is empty, is sent as SQL NULL.
                    // An empty string can therefore never be sent as ''.
                    if (parameter.Value == null || parameter.Value.ToString() == "")
                    {
                        parameter.Value = System.DBNull.Value;
                    }
                    command.Parameters.Add(parameter);
                }
            }
            catch (Exception ex)
            {
                WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Builds a fresh command on the open connection and enlists it in the current transaction,
        /// if there is one. If the connection is closed, the failure is logged here and the
        /// command is cleared, so the caller's next step fails too.
        /// </summary>
        private void PrepareCommand(string commandText, CommandType cmdType, params NpgsqlParameter[] commandParameters)
        {
            try
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    // Each call replaces the previous command, so only one command is tracked at a
                    // time.
                    command = new NpgsqlCommand();
                    command.Connection = connection;
                    command.CommandText = commandText;
                    command.CommandType = cmdType;
                    if (transaction != null) command.Transaction = transaction;
                    if (commandParameters != null)
                        AttachParameters(commandParameters);
                }
                else
                {
                    throw new Exception("Connection is not created/open");
                }
            }
            catch (Exception ex)
            {
                command = null;
                WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Always creates a new connection object. The previous one is closed first, which returns
        /// it to the pool and ends its transaction.
        /// </summary>
        public void OpenConnection()
        {
            try
            {
                // Closing the old connection first means an uncommitted transaction on it is not
                // kept.
                if (connection != null) connection.Close();
                transaction = null;
                connection = new NpgsqlConnection(ConnectionString);

                if (connection.State != ConnectionState.Open)
                {
                    // If Open fails, for example because of a wrong host or password, the error is
                    // logged and the field keeps the closed connection. Later calls then take
                    // their "not created/open" branches.
                    connection.Open();
                }
                else
                {
                    throw new Exception("Connection is already open.");
                }
            }
            catch (Exception ex) { WriteErrorLog(ex); }
        }

        /// <summary>
        /// Calling this when there is no open connection logs an error and shows a message box
        /// instead of doing nothing quietly.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                    // Clearing the reference makes OpenConnection necessary before the next
                    // command. Checks against null then fail in the same way as checks against a
                    // closed state. The transaction ended with the connection, so it is cleared too.
                    connection = null;
                    transaction = null;
                }
                else
                {
                    throw new Exception("Connection is not created/open");
                }
            }
            catch (Exception ex) { WriteErrorLog(ex); }
        }

        /// <summary>
        /// Only one transaction at a time is allowed. A second call before commit or rollback logs
        /// an error and keeps the first transaction active.
        /// </summary>
        public void BeginTransaction()
        {
            try
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    if (transaction == null) transaction = connection.BeginTransaction();
                    else throw new Exception("Transaction has already begin");
                }
                else
                {
                    throw new Exception("Connection is not created/open");
                }
            }
            catch (Exception ex) { WriteErrorLog(ex); }
        }

        /// <summary>
        /// The field is cleared only after Commit returns. If Commit throws, the transaction stays
        /// recorded, so RollbackTransaction can still be called.
        /// </summary>
        public void CommitTransaction()
        {
            try
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    if (transaction != null)
                    {
                        transaction.Commit();
                        transaction = null;
                    }
                    else
                    {
                        throw new Exception("Transaction has not begin");
                    }
                }
                else
                {
                    throw new Exception("Connection is not created/open");
                }
            }
            catch (Exception ex) { WriteErrorLog(ex); }
        }

        /// <summary>
        /// Like CommitTransaction, this clears the field only after Rollback succeeds, which allows
        /// a new BeginTransaction afterwards.
        /// </summary>
        public void RollbackTransaction()
        {
            try
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    if (transaction != null)
                    {
                        transaction.Rollback();
                        transaction = null;
                    }
                    else
                    {
                        throw new Exception("Transaction has not begin");
                    }
                }
                else
                {
                    throw new Exception("Connection is not created/open");
                }
            }
            catch (Exception ex) { WriteErrorLog(ex); }
        }

        /// <summary>
        /// Passing null makes PrepareCommand skip attaching parameters.
        /// </summary>
        public int ExecuteNonQuery(string commandText, CommandType cmdType)
        {
            return ExecuteNonQuery(commandText, cmdType, null);
        }

        /// <summary>
        /// Returns the count of affected rows reported by Npgsql. Any failure, including a failed
        /// PrepareCommand that leaves command null, is logged and yields 0, so callers can't tell a
        /// failure from zero affected rows.
        /// </summary>
        public int ExecuteNonQuery(string commandText, CommandType cmdType, params NpgsqlParameter[] commandParameters)
        {
            try
            {
                int val = 0;
                PrepareCommand(commandText, cmdType, commandParameters);
                val = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return val;
            }
            catch (Exception ex) { WriteErrorLog(ex); }
            return 0;
        }

        public DataSet ExecuteDataSet(string commandText, CommandType cmdType)
        {
            return ExecuteDataSet(commandText, cmdType, null);
        }

        /// <summary>
        /// Fills a new DataSet through an adapter on the already open connection. Several result
        /// sets become Tables[0], Tables[1] and so on. Any failure is logged and returns null.
        /// </summary>
        public DataSet ExecuteDataSet(string commandText, CommandType cmdType, params NpgsqlParameter[] commandParameters)
        {
            try
            {
                PrepareCommand(commandText, cmdType, commandParameters);
                DataSet objDataSet = new DataSet();
                NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(command);
                objDataAdapter.Fill(objDataSet);
                command.Parameters.Clear();
                return objDataSet;
            }
            catch (Exception ex) { WriteErrorLog(ex); }
            return null;
        }

        public DataTable ExecuteDataTable(string commandText, CommandType cmdType)
        {
            return ExecuteDataTable(commandText, cmdType, null);
        }

        /// <summary>
        /// Returns the first table of the result. If the SQL itself fails but the command exists,
        /// ExecuteDataSet returns null and this method returns an empty DataTable, not null. A
        /// query that yields no result set also gives an empty table.
        /// </summary>
        public DataTable ExecuteDataTable(string commandText, CommandType cmdType, params NpgsqlParameter[] commandParameters)
        {
            try
            {
                DataSet objDs = ExecuteDataSet(commandText, cmdType, commandParameters);
                DataTable objDt = new DataTable();
                if (objDs != null && objDs.Tables.Count > 0)
                {
                    objDt = objDs.Tables[0];
                }
                // Clearing again is harmless, because ExecuteDataSet has already emptied the
                // collection. After a failed PrepareCommand there is no command, and null is
                // returned.
                command.Parameters.Clear();
                return objDt;
            }
            catch (Exception ex) { WriteErrorLog(ex); }
            return null;
        }

        public object ExecuteScalar(string commandText, CommandType cmdType)
        {                                   
            return ExecuteScalar(commandText, cmdType, null);
        }

        /// <summary>
        /// Returns the first column of the first row. A SQL NULL comes back as DBNull.Value. No
        /// rows, or any failure, gives null.
        /// </summary>
        public object ExecuteScalar(string commandText, CommandType cmdType, params NpgsqlParameter[] commandParameters)
        {
            try
            {
                object objVal = null;
                PrepareCommand(commandText, cmdType, commandParameters);
                objVal = command.ExecuteScalar();
                command.Parameters.Clear();
                return objVal;
            }
            catch (Exception ex) { WriteErrorLog(ex); }
            return null;
        }

        /// <summary>
        /// Trims the scalar's text. No rows, a failure or a SQL NULL all give "", because the text
        /// of DBNull.Value is empty. Only the overload without parameters is offered.
        /// </summary>
        public string ExecuteToString(string commandText, CommandType cmdType)
        {
            string szVal = "";
            object objVal = ExecuteScalar(commandText, cmdType);
            if (objVal != null) szVal = objVal.ToString().Trim();
            return szVal;
        }

    }

    /// <summary>
    /// Scrolls a multiline TextBox to its last line by sending it the Win32 vertical-scroll
    /// message. Reading tb.Handle creates the control's window handle if it doesn't exist yet.
    /// </summary>
    public static class ScrollTb
    {
        const int WM_VSCROLL = 0x0115;
        const int SB_BOTTOM = 7;

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
        public static void ScrollToBottom(TextBox tb)
        {
            // user32.dll exists only on Windows, so the call is skipped on Unix, where the
            // P/Invoke would fail.
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                SendMessage(tb.Handle, WM_VSCROLL, (IntPtr)SB_BOTTOM, IntPtr.Zero);
            }
        }
    }

    public static partial class TaskbarProgress
    {
        /// <summary>
        /// These values match the progress flags of the Windows ITaskbarList3 interface, and
        /// SetState passes them to it unchanged.
        /// </summary>
        public enum TaskbarStates
        {
            NoProgress = 0,
            Indeterminate = 0x1,
            Normal = 0x2,
            Error = 0x4,
            Paused = 0x8
        }

        /// <summary>
        /// A COM interface declared by its IID. With InterfaceIsIUnknown, calls are bound by vtable
        /// slot, so the methods must stay in this exact order. Removing or reordering one would
        /// call the wrong native method.
        /// </summary>
        [System.Runtime.InteropServices.ComImportAttribute()]
        [System.Runtime.InteropServices.GuidAttribute("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
        [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        interface ITaskbarList3
        {
            /// <summary>
            /// PreserveSig with a void return means each HRESULT is discarded, so taskbar failures
            /// are ignored without an exception.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void HrInit();
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void AddTab(
              System.IntPtr hwnd);
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void DeleteTab(
              System.IntPtr hwnd);
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void ActivateTab(
              System.IntPtr hwnd);
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void SetActiveAlt(
              System.IntPtr hwnd);
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void MarkFullscreenWindow(
              System.IntPtr hwnd,
              [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
        bool fFullscreen);
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void SetProgressValue(
              System.IntPtr hwnd,
              ulong ullCompleted,
              ulong ullTotal);
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            void SetProgressState(
              System.IntPtr hwnd,
              TaskbarStates state);
        }

        private static ITaskbarList3 taskbarInstance = (ITaskbarList3)new TaskbarInstance();
        /// <summary>
        /// Calls are made only when the OS reports version 6.1 or later. Otherwise both setters do
        /// nothing.
        /// </summary>
        private static bool taskbarSupported = Environment.OSVersion.Version >= new Version(6, 1);

        public static void SetState(IntPtr windowHandle, TaskbarStates taskbarState)
        {
            if (taskbarSupported) taskbarInstance.SetProgressState(windowHandle, taskbarState);
        }

        public static void SetValue(IntPtr windowHandle, double progressValue, double progressMax)
        {
            // Both values are truncated to whole numbers. For example, 42.9 of 100.0 is sent as 42
            // of 100.
            if (taskbarSupported) taskbarInstance.SetProgressValue(windowHandle, (ulong)progressValue, (ulong)progressMax);
        }
    }

    public static class Utilities
    {
        /// <summary>
        /// Produces a key-value string for Npgsql, for example "Server=localhost;Port=5432;User
        /// Id=...;Password=...;Database=...;". It must run after the registry or TPRN values are
        /// loaded, and before a SqlHelperPG is constructed.
        /// </summary>
        public static void GetConStringPg()
        {
            if (AppParameters.szHost.Length == 0) AppParameters.szHost = "localhost";
            // The suffix is written back into szSfr itself, so the stored field, not only the
            // connection string, changes.
            if (AppParameters.szSfr != "<DEFAULT_PASSWORD>") AppParameters.szSfr += "<PASSWORD_SUFFIX>";
            AppParameters.sCnstr = String.Format("Server={0};Port={1};User Id={2};Password={3};Database={4};", AppParameters.szHost, AppParameters.szPort, AppParameters.szUid, AppParameters.szSfr, AppParameters.szDatabase);
        }

        /// <summary>
        /// Overwrites all five connection fields with fixed values, including any that were just
        /// read from the registry.
        /// </summary>
        public static void GetDfltRegParamsPg() 
        {
            AppParameters.szHost = "192.168.1.184";
            AppParameters.szPort = "5432";
            AppParameters.szSfr = "<DEFAULT_PASSWORD>";
            AppParameters.szUid = "postgres";
            AppParameters.szDatabase = "dvdrental";
        }
        /// <summary>
        /// CreateSubKey opens the key, or creates it if it is missing. On a first run every value
        /// reads as "", and the empty database name leads to the defaults.
        /// </summary>
        public static void GetRegParamsPg() {
            RegistryKey rk;
            rk = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\RI.POS_PG\xprog\Params");
            if (rk != null)
            {
                AppParameters.szHost = (string)rk.GetValue("host", "");
                AppParameters.szPort = (string)rk.GetValue("portpg", "");
                AppParameters.szSfr = (string)rk.GetValue("password", "");
                AppParameters.szUid = (string)rk.GetValue("user", "");
                AppParameters.szDatabase = (string)rk.GetValue("database", "");
                // Only an empty database name triggers the defaults. A stored database with an
                // empty host keeps the empty host, which GetConStringPg turns into localhost.
                if (AppParameters.szDatabase.Length == 0) GetDfltRegParamsPg();
                rk.Close();
            }
            else
            {
                // If the key can't be opened, the user is told and the process exits with code 0.
                System.Windows.Forms.MessageBox.Show("Error open RegistryKey PG-a: DocReg");
                System.Environment.Exit(0);
            }
        }
        /// <summary>
        /// Writes the five current fields as string values. It returns false only when the key
        /// can't be opened. Any exception from the registry calls reaches the caller, because there
        /// is no try block.
        /// </summary>
        public static bool SetRegParamsPg() {
  
            bool bRet = true;
            RegistryKey rk;
            rk = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\RI.POS_PG\xprog\Params");
            if (rk != null)
            {
                rk.SetValue("host", AppParameters.szHost);
                rk.SetValue("portpg", AppParameters.szPort);
                rk.SetValue("password", AppParameters.szSfr);
                rk.SetValue("user", AppParameters.szUid);
                rk.SetValue("database", AppParameters.szDatabase);
                rk.Close();
            }
            else
            {
                bRet = false; 
            }
            return bRet;
        }

        /// <summary>
        /// Appends one line, with a prefix, a sortable timestamp such as "2012-12-31T14:05:09" and
        /// the text, to a fixed log file.
        /// </summary>
        public static void TrcLog(string sLogPrefix, string sLogString)
        {
            string sTime = string.Format("{0:s}", DateTime.Now);
            // File.AppendText creates the file if needed, but the folder must already exist, or
            // the call throws.
            string sDatoteka = string.Format("{0}.log", @"C:\1XSERVIS\DATA\"+ "Tprn004");
            using (StreamWriter w = File.AppendText(sDatoteka))
            {
                w.WriteLine("{0} {1} {2}", sLogPrefix, sTime, sLogString);
                w.Flush();
                w.Close();
            }
        }

        /// <summary>
        /// Fills the import parameters from the arguments or from the newest TPRN file, and returns
        /// whether parameters were loaded. With two or three arguments the direct path always
        /// succeeds. With four or more it returns false, and the file path is used. Only args[1]
        /// and args[2] are read, never args[0].
        /// </summary>
        public static bool TprnImport(string pszModul,string[] args) 
        {
            string sFolder = @"C:\1XSERVIS";
            // The module text is placed between "TPRN" and the wildcard, so a module M matches
            // files named TPRNM*.PRN in the service folder.
            string sFileToFind = string.Format("TPRN{0:3}*.PRN", pszModul);
            int countArgs = args.Length;

            bool bImport = false;
            if (countArgs > 1) 
            {
                // ide direktno preko argumenata u zadanom formatu i ostali parametri
                bImport = Utilities.CreateTprnImportDirect(sFolder, sFileToFind, countArgs, args);
                if (bImport) return true;
            }

            if (!Directory.Exists(sFolder))
            {
                System.Windows.Forms.MessageBox.Show("Ne postoji servisni folder 1XSERVIS ?");
                // A missing folder is reported to the user, and the import fails.
                return false;
            }

            FileInfo fileToRead = null;

            DirectoryInfo di = new DirectoryInfo(sFolder);
            FileInfo[] fFiles = di.GetFiles(sFileToFind);
            int intFileCount = fFiles.Count();
            if (intFileCount > 0)
            {
                // When several files match, the one written most recently is read. All of them are
                // deleted afterwards.
                fileToRead = fFiles.OrderByDescending(f => f.LastWriteTime).First();
            }
            else { return false; }

            TprnParameters.szFile = fileToRead.FullName;
            if (!System.IO.File.Exists(TprnParameters.szFile)) return false;


            int i = 0;
            // Read with the system default encoding. The counter i includes empty lines, so each
            // field keeps a fixed line position. An empty line leaves that field's earlier value
            // in place, and lines after the 37th are ignored.
            foreach (string line in System.IO.File.ReadLines(TprnParameters.szFile, System.Text.Encoding.Default))
            {
                i++;
                if (line.Length > 0)
                {
                    if (i == 1) TprnParameters.szIdModul = line;
                    else if (i == 2) TprnParameters.szIdDocument = line;
                    else if (i == 3) { continue; }
                    else if (i == 4) AppParameters.szHost = line;
                    else if (i == 5) AppParameters.szDatabase = line;
                    else if (i == 6) TprnParameters.szDatumOd = line;
                    else if (i == 7) TprnParameters.szDatumDo = line;
                    else if (i == 8) TprnParameters.szDocOd = line;
                    else if (i == 9) TprnParameters.szDocDo = line;
                    else if (i == 10) TprnParameters.szDesc1 = line;
                    else if (i == 11) TprnParameters.szDesc2 = line;
                    else if (i == 12) TprnParameters.szText0 = line;
                    else if (i == 13) TprnParameters.szText1 = line;
                    else if (i == 14) TprnParameters.szText2 = line;
                    else if (i == 15) TprnParameters.szText3 = line;
                    else if (i == 16) TprnParameters.szText4 = line;
                    else if (i == 17) TprnParameters.szText5 = line;
                    else if (i == 18) TprnParameters.szText6 = line;
                    else if (i == 19) TprnParameters.szText7 = line;
                    else if (i == 20) TprnParameters.szText8 = line;
                    else if (i == 21) TprnParameters.szText9 = line;
                    else if (i == 22) TprnParameters.szOperater = line;
                    else if (i == 23) TprnParameters.szIdOper = line;
                    else if (i == 24) TprnParameters.szDate = line;
                    else if (i == 25) TprnParameters.szMjeTroska = line;
                    else if (i == 26) TprnParameters.szMtOpis = line;
                    else if (i == 27) TprnParameters.szSifFirme = line;
                    else if (i == 28) TprnParameters.szFirmaVlasnik = line;
                    else if (i == 29) TprnParameters.szFirmaVl2 = line;
                    else if (i == 30) TprnParameters.szProm = line;
                    else if (i == 31) TprnParameters.szToDo = line;
                    else if (i == 32) TprnParameters.szLang = line;
                    else if (i == 33) TprnParameters.szMKD = line;
                    else if (i == 34) TprnParameters.szStr1 = line;
                    else if (i == 35) TprnParameters.szStr2 = line;
                    else if (i == 36) TprnParameters.szStr3 = line;
                    else if (i == 37) TprnParameters.szStr4 = line;
                }
            }


            // obrisati sve Prn datoteke iz foldera
            string sFile = "";
            // Every matched file is deleted, including the one just read, so a file is imported
            // only once.
            for (int ix = 0; ix < intFileCount; ix++)
            {
                sFile = fFiles[ix].FullName;                
                if (System.IO.File.Exists(sFile)) System.IO.File.Delete(sFile);
            }

            return true;
        }


        /// <summary>
        /// Sets every import parameter from the arguments and deletes any pending TPRN files, so a
        /// later run doesn't pick them up. For example, with args[1] = "123/abc" the document id
        /// becomes "123" and szStr1 becomes "abc". Without a '/', szStr1 is empty.
        /// </summary>
        public static bool CreateTprnImportDirect(string sFolder, string sFileToFind, int iArg, string[] args)
        {
            bool bRet = true;
            // More than three arguments are refused without changing any field. Callers must pass
            // at least two, because args[1] is read next.
            if (iArg > 3) return false;

            string sArg1, sIdDocument, sArg2;
            string sImePdf;
            sImePdf = sArg2 = sIdDocument = sArg1 = string.Empty; 

            sArg1 = args[1].Trim();
            if (iArg > 2) sArg2 = args[2].Trim();
            
            // Only the first two parts of the split are used, so text after a second '/' is
            // dropped.
            string[] strRslt = sArg1.Split('/');
            sIdDocument = strRslt[0].Trim();
            if (strRslt.Count() > 1) sImePdf = strRslt[1].Trim();

            TprnParameters.szIdModul = "Tprn004";
            TprnParameters.szIdDocument = sIdDocument;
            TprnParameters.szFile = string.Empty;
            // Host and database are cleared here. Unless they are set again, GetConStringPg
            // connects to localhost with an empty database name.
            AppParameters.szHost = string.Empty;
            AppParameters.szDatabase = string.Empty;
            TprnParameters.szDatumOd = string.Empty;
            TprnParameters.szDatumDo = string.Empty;
            TprnParameters.szDocOd = string.Empty;
            TprnParameters.szDocDo = string.Empty;
            TprnParameters.szDesc1 = string.Empty;
            TprnParameters.szDesc2 = string.Empty;
            TprnParameters.szText0 = string.Empty;
            TprnParameters.szText1 = string.Empty;
            TprnParameters.szText2 = string.Empty;
            TprnParameters.szText3 = string.Empty;
            TprnParameters.szText4 = string.Empty;
            TprnParameters.szText5 = string.Empty;
            TprnParameters.szText6 = string.Empty;
            TprnParameters.szText7 = string.Empty;
            TprnParameters.szText8 = string.Empty;
            TprnParameters.szText9 = string.Empty;
            TprnParameters.szOperater = string.Empty;
            TprnParameters.szIdOper = string.Empty;
            TprnParameters.szDate = string.Empty;
            TprnParameters.szMjeTroska = string.Empty;
            TprnParameters.szMtOpis = string.Empty;
            TprnParameters.szSifFirme = string.Empty;
            TprnParameters.szFirmaVlasnik = string.Empty;
            TprnParameters.szFirmaVl2 = string.Empty;
            TprnParameters.szProm = string.Empty;
            TprnParameters.szToDo = string.Empty;
            TprnParameters.szLang = string.Empty;
            TprnParameters.szMKD = string.Empty;
            TprnParameters.szStr1 = sImePdf;
            TprnParameters.szStr2 = string.Empty;
            if (sArg2.Length > 0 && sArg2[0] == 'B') TprnParameters.szStr2 = "Local";
            TprnParameters.szStr3 = string.Empty;
            TprnParameters.szStr4 = string.Empty;

            if (Directory.Exists(sFolder) & bRet)
            {
                DirectoryInfo di = new DirectoryInfo(sFolder);
                FileInfo[] fFiles = di.GetFiles(sFileToFind);
                int intFileCount = fFiles.Count();
                if (intFileCount > 0)
                {
                    string sFile = "";
                    // obrisati sve Prn datoteke iz foldera
                    for (int ix = 0; ix < intFileCount; ix++)
                    {
                        sFile = fFiles[ix].FullName;
                        if (System.IO.File.Exists(sFile)) System.IO.File.Delete(sFile);
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Builds an empty table from a spec such as "Qty=d1.5,Name=S". The first letter of each
        /// type selects the column type, and the rest is the default value. This example gives a
        /// decimal column with default 1.5 and a string column with default "". Defaults can't
        /// contain commas. An entry without '=' throws IndexOutOfRangeException, and a repeated
        /// column name throws from Columns.Add.
        /// </summary>
        public static DataTable strToDataTable(string strToTable)
        {
            DataTable dt = new DataTable();

            string[] columns = strToTable.Split(',');
            int columnsCount = columns.Length;
            
            for (int i = 0; i < columnsCount; i++)
            {
                string[] column = columns[i].Split('='); // Field=S50P
                DataColumn dc = new DataColumn();
                dc.ColumnName = column[0].Trim(); 
                // Every column rejects DBNull, so new rows rely on these defaults.
                dc.AllowDBNull = false;
                string szColTip = column[1].Trim();
                string szColVal = "";
                if (szColTip.Length > 1)
                {
                    // Everything after the type letter is the default text. "S50P", for example,
                    // gives "50P".
                    szColVal = szColTip.Substring(1, szColTip.Length - 1).Trim(); 
                }

                if (szColTip.Length > 0)
                {
                    // The letters are case-sensitive: 'B' means bytes and 'b' means bool, and 'd'
                    // means decimal and 'D' means DateTime.
                    if (szColTip[0] == 'B')
                    {
                        dc.DataType = System.Type.GetType("System.Byte[]");
                        // The default bytes are the UTF-8 encoding of the default text.
                        if (szColVal.Length == 0) dc.DefaultValue = new byte[0];
                        else dc.DefaultValue = System.Text.Encoding.UTF8.GetBytes(szColVal);
                    } 
                    else if (szColTip[0] == 'd')
                    {
                        dc.DataType = System.Type.GetType("System.Decimal");
                        // Non-empty text is parsed with the current culture, so the decimal
                        // separator depends on the machine.
                        if (szColVal.Length == 0) dc.DefaultValue = 0.0m; 
                        else dc.DefaultValue = Convert.ToDecimal(szColVal);
                    } 
                    else if (szColTip[0] == 'S') {
                        dc.DataType = System.Type.GetType("System.String");
                        dc.DefaultValue = szColVal;
                    }
                    else if (szColTip[0] == 'I')
                    {
                        dc.DataType = System.Type.GetType("System.Int32");
                        if (szColVal.Length == 0) dc.DefaultValue = 0;
                        else dc.DefaultValue = Convert.ToInt32(szColVal);
                    }
                    else if (szColTip[0] == 'b')
                    {
                        dc.DataType = System.Type.GetType("System.Boolean");
                        // Any non-empty text, even "false", gives a default of true.
                        if (szColVal.Length == 0) dc.DefaultValue = false; 
                        else dc.DefaultValue = true;
                    }
                    else if (szColTip[0] == 'D')
                    {
                        dc.DataType = System.Type.GetType("System.DateTime");
                        if (szColVal.Length == 0) dc.DefaultValue = Convert.ToDateTime("1900-01-01");
                        else dc.DefaultValue = Convert.ToDateTime(szColVal);
                    }
                    else if (szColTip[0] == 'T') {
                        dc.DataType = System.Type.GetType("System.TimeSpan");
                        // Any text after 'T' is ignored, and the default is always zero.
                        dc.DefaultValue = TimeSpan.Zero;
                    }
                    else
                    {
                        // An unknown letter gives a string column whose default is the text after
                        // that letter. "Note=xyz", for example, gets the default "yz".
                        dc.DataType = System.Type.GetType("System.String");
                        dc.DefaultValue = szColVal;
                    }
                }
                else
                {
                    dc.DataType = System.Type.GetType("System.String");
                    dc.DefaultValue = "";
                }
                dt.Columns.Add(dc);
            }
            return dt;
        }

        /// <summary>
        /// Turns day.month.year text into an int of the form yyyymmdd by reversing the first three
        /// dot-separated parts and joining them. The joined text must be exactly 8 characters long,
        /// so a one-digit day or month returns -1. errMsg is filled only when the digits fail to
        /// parse. The length checks return -1 and leave errMsg empty.
        /// </summary>
        public static int IntDnevikFromStr(string sDatum, out string errMsg)
        {
            errMsg = "";
            int iDatum = 0;
            string sDat1 = "";
            string[] strRslt = sDatum.Trim().Split('.');
            int iLen = strRslt.Count();
            if (iLen < 3) return -1;
            // Parts after the third are ignored.
            sDat1 = strRslt[2] + strRslt[1] + strRslt[0];  //  31.12.2012
            if (sDat1.Length != 8) return -1;
            try
            {
                iDatum = Convert.ToInt32(sDat1);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return -1;
            }
            return iDatum;
        }

        /// <summary>
        /// Does the reverse of IntDnevikFromStr: eight digits yyyymmdd become "dd.mm.yyyy". Any
        /// other length gives "Error". The out value and the return value are always the same
        /// string.
        /// </summary>
        public static string StrDnevikFromInt(int iDnevnikIn, out string sDnevnikDat)
        {
            sDnevnikDat = "";
            string sDnevnikStr = iDnevnikIn.ToString();
            if (sDnevnikStr.Length != 8) sDnevnikDat = "Error";
            else sDnevnikDat = string.Format("{0}.{1}.{2}",
                           sDnevnikStr.Substring(6, 2),
                           sDnevnikStr.Substring(4, 2),
                           sDnevnikStr.Substring(0, 4)
            );
            return sDnevnikDat;
        }

        /// <summary>
        /// Reads fixed positions from "dd.mm.yyyy" and returns "yyyy-mm-dd". The separators are not
        /// checked, and input shorter than 10 characters throws ArgumentOutOfRangeException.
        /// </summary>
        public static string StrToSqlDate(string sDateGerman) 
        {
            return String.Format("{0}-{1}-{2}", sDateGerman.Substring(6, 4), sDateGerman.Substring(3, 2), sDateGerman.Substring(0, 2));
        }

        /// <summary>
        /// Appends the last two digits of the year to the root. A year with a single digit
        /// contributes just that digit.
        /// </summary>
        public static void GetTemYear(int iYear,string sTemRoot, out string sTem)
        {
            sTem = sTemRoot + Right(iYear.ToString(),2);
        }

        /// <summary>
        /// Returns the last iMaxLength characters, for example "abcdef" with 2 gives "ef". Shorter
        /// text is returned whole, and null becomes an empty string.
        /// </summary>
        public static string Right(this string sValue, int iMaxLength)
        {
            if (string.IsNullOrEmpty(sValue))
            {
                sValue = string.Empty;
            }
            else if (sValue.Length > iMaxLength)
            {
                sValue = sValue.Substring(sValue.Length - iMaxLength, iMaxLength);
            }
            return sValue;
        }

        /// <summary>
        /// Trims every string column in place and returns the same table instance. DBNull cells are
        /// left untouched.
        /// </summary>
        public static DataTable TrimAllStringField(DataTable dtt)
        {
            var stringColumns = dtt.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(string)).ToArray();
            foreach (DataRow row in dtt.Rows)
            {
                foreach (var col in stringColumns)
                {
                    if (row[col] != DBNull.Value)
                        row.SetField<string>(col, row.Field<string>(col).Trim());
                }
            }
            return dtt;
        }

    }
}
namespace PostgreSQLTEst.Properties {
    /// <summary>
    /// Generated resource accessor. It builds the ResourceManager for the embedded resources on
    /// first access and caches it in resourceMan.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PostgreSQLTEst.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
namespace PostgreSQLTEst.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// One shared settings object, wrapped by Synchronized so that its property access is
        /// thread-safe. Default always returns this same instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
