/*
 * Keeps all of the app's database work against one Access file that sits in the same folder as the
 * running assembly. The constructor opens a CWrapperData connection, and each method then builds
 * its SQL by concatenating strings and hands it to the wrapper's DbSet. DbSet runs in
 * "SelectMultiRows" mode for reads and "Action" mode for writes. Each method returns "True" on
 * success, or error text that usually has the SQL appended, and leaves any rows in
 * DataTableObject. Callers pass input through arguments or by setting public fields such as Word,
 * WordId, TestId and UserName first, and several methods write their results back into fields like
 * UserId, WordId and TestId. The registration methods keep an encrypted first-use value and
 * license value in the Register table and set trial and registration state on CGlobalAppln.
 */
using System;
using System.IO;
using System.Data;
using System.Reflection;

using System.Windows.Forms;


namespace mySpellingGenie
{
    public class CDataReadWrite
    {
        /// <summary>
        /// The wrapper connection, created in DbOpen and set to null in DbClose. Every query method
        /// goes through it, so a method called after DbClose fails on the null reference. Inside a
        /// try block, that failure comes back as the exception message.
        /// </summary>
        CWrapperData _oData;

        /// <summary>
        /// File name only. DbOpen takes the folder from the assembly location and passes it
        /// separately as the server name.
        /// </summary>
        private string _DbFileName = "mySpellingGenie.mdb";

        /// <summary>
        /// Holds the rows from the most recent query, and each call replaces it. A helper such as
        /// Registration_GetTableRecCount also replaces it when it runs in the middle of another
        /// method, so callers must read it right after the call they care about.
        /// </summary>
        public DataTable DataTableObject;
        /// <summary>
        /// Holds "True" when the constructor opened the database. Otherwise it holds a message with
        /// the wrapper's error and its connect string, which callers should check before running
        /// any query.
        /// </summary>
        public string DbConnectStatus = "";
        /// <summary>
        /// Only the settings and registration methods set this, so after other calls it can still
        /// hold an older statement.
        /// </summary>
        public string SQL = "";
        public string DebugMsg = "";

        /// <summary>
        /// Row count of the Register table as text. Registration_GetTableRecCount resets it to "0"
        /// first, so it stays "0" when the count query fails.
        /// </summary>
        private string MainTableRecCount = "";

        /// <summary>
        /// Set by CheckUserNameExists: true when another user already has the name being checked.
        /// </summary>
        public bool NewUserNamePresent;
        /// <summary>
        /// Set by IsUserNamePwdValid: true when at least one Users row matched both name and
        /// password.
        /// </summary>
        public bool UserNamePwdValid;
        /// <summary>
        /// "0" means no user. CheckUserNameExists sets it to the Id of a clashing user, and
        /// SaveData_UserName sets it to the new Id after an insert. SavePracticeTest writes it
        /// unquoted, so it must be numeric text.
        /// </summary>
        public string UserId = "0";
        public string UserName = "";

        /// <summary>
        /// An empty string or "0" makes SaveData_Word insert a new row. CheckWordExist and
        /// SaveData_Word fill it in, and the update and delete methods splice it unquoted into
        /// WHERE [Id]=.
        /// </summary>
        public string WordId="";
        /// <summary>
        /// Used as the key by UpdateData_WordPronouncedAs, UpdateData_UsageExamples,
        /// UpdateData_WordDifficultyLevel and UpdateData_WordReviewed. When it is empty, those
        /// methods build no statement of their own.
        /// </summary>
        public string Word = "";
        public string WordSynonyms = "";
        public string WordDefinition = "";
        public string WordPronunciationUrl = "";
        public string WordPronouncedAs = "";
        public string UsageExamples = "";
        public string WordListGroup="";
        public string WordKeywords = "";
        public string WordMyNotes = "";
        /// <summary>
        /// Output of UpdateData_WordReviewed: the new Reviewed value as text.
        /// </summary>
        public string WordReviewedCount = "";
        public string WordPracticedCount = "";

        /// <summary>
        /// Spliced unquoted into the PracticeTest and PracticeTestDetails SQL, so it must hold a
        /// number. GetLastTestId sets it from the table's largest TestId.
        /// </summary>
        public string TestId = "";
        /// <summary>
        /// These three counters go into the SQL as bare numbers, so each must stay numeric text.
        /// The "0" defaults keep an insert valid before any word has been answered.
        /// </summary>
        public string TestNbrOfWords = "0"; //Selected Words
        /// <summary>
        /// Also written as WordNumber by SavePracticeTestDetails. The caller therefore sets it to
        /// the current word's position before saving that word's details.
        /// </summary>
        public string TestNbrOfWordsCompleted = "0";
        public string TestNbrOfWordsCorrect = "0";
        /// <summary>
        /// Both times are placed between # signs as Access date literals, so they must be date text
        /// that Access can read.
        /// </summary>
        public string TestStartTime = "";
        public string TestEndTime = "";
        //Test Details
        public string TestWord = "";
        /// <summary>
        /// TestWord is the expected word and EnteredWord is what the user typed.
        /// SavePracticeTestDetails stores them with the current TestId.
        /// </summary>
        public string EnteredWord = "";

        /// <summary>
        /// A failed open is recorded in DbConnectStatus instead of being thrown, so the object
        /// always exists. Callers must check DbConnectStatus before running a query.
        /// </summary>
        public CDataReadWrite()
        {
            string result = "";
            result = DbOpen();
            if (result != "True")
            {
                // The "\r" pieces put the error text and the data source on separate lines of the
                // message.
                DbConnectStatus = "Error connecting to data source. \r" + result + "\rData source: " + _oData.DbConnectString;
                return;
            }
            DbConnectStatus = "True";
        }

        /// <summary>
        /// Points the wrapper at the ACCESS file in the assembly's folder and returns its DbOpen
        /// result unchanged. An exception returns its message instead, which the constructor treats
        /// as failure because it is not "True".
        /// </summary>
        public string DbOpen()
        {
            string ret = "";
            string rStatus = "";
            string filePath = "";

            try
            {
                _oData = new CWrapperData();
                _oData.DbDatasourceType = "ACCESS";
                filePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                // The first Replace removes "file:\". The second catches any "file:" left without
                // a backslash, so the server name ends up as a plain folder path.
                filePath = filePath.Replace(@"file:\", "").Replace("file:", "");
                _oData.DbServerName = filePath;
                _oData.DbPassword = "DB_PASSWORD_PLACEHOLDER";
                _oData.DbDatabaseName = _DbFileName;

                // Only the exact text "True" counts as success in the constructor, so any other
                // return from the wrapper is treated as an error message.
                ret = _oData.DbOpen("");
                rStatus = ret;
                return rStatus;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Returns the wrapper's close result and then drops the reference. After this call the
        /// instance cannot run queries until DbOpen is called again.
        /// </summary>
        public string DbClose()
        {
            string ret = "";
            string rStatus = "";

            ret = _oData.DbClose();
            //check for error
            rStatus = ret; ;
            _oData = null;
            return rStatus;
        }

        /// <summary>
        /// Reads the Settings table but uses only the fourth column (TermsAccepted) of the first
        /// row, copying it into CGlobalAppln.AppTermsAccepted. If the table has no rows, that flag
        /// is left untouched and the method still returns "True".
        /// </summary>
        public string GetData_Settings()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            try
            {
                tableName = "Settings";
                strSql = "SELECT UserName, SpeechVoiceName, TimeNotifyInterval, TermsAccepted"
                       + " FROM " + tableName;

                SQL = strSql; //for error reporting

                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                foreach (DataRow lDataRowData in DataTableObject.Rows)
                {
                    // bool.Parse accepts only "True" or "False" text. Any other value throws, and
                    // the catch turns the exception into a returned message.
                    CGlobalAppln.AppTermsAccepted= bool.Parse(lDataRowData[3].ToString());
                    break;
                }
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception [GetSettings] => " + ex.Message + "; SQL: " + strSql;
            }
        }

        public string SaveData_Settings_TermsAccepted()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            try
            {
                tableName = "Settings";
                // There is no WHERE clause, so every Settings row gets TermsAccepted = 1.
                strSql = "UPDATE " + tableName + " SET "
                        + "TermsAccepted = 1";

                SQL = strSql; //for error reporting

                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception [SaveData_Settings_TermsAccepted] => " + ex.Message + "; SQL: " + strSql;
            }
        }

        /// <summary>
        /// Records the first-use date once. It reads Data1 from the first Register row and inserts
        /// an encrypted copy of today's date only when that value is empty and the table has no
        /// rows at all. For example, an empty table gives a count of "0" and the insert goes ahead.
        /// A row whose Data1 is blank gives a count of "1", which sets the trial to zero and
        /// returns the violation message instead of "True".
        /// </summary>
        public string Registration_SaveData_FirstUseDate()
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            string firstUseDate = "";

            try
            {
                tableName = "Register";
                strSql = "SELECT Data1 FROM " + tableName;

                SQL = strSql; //for error reporting

                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                foreach (DataRow lDataRowData in DataTableObject.Rows)
                {
                    firstUseDate = lDataRowData[0].ToString();
                    break;
                }
                if (firstUseDate == "")
                {
                    result = Registration_GetTableRecCount();
                    // A failed count also counts as tampering here, because the check is on the
                    // returned text as well as on the count.
                    if ((MainTableRecCount != "0") || (result != "True"))
                    {
                        //some serious tamper has happened
                        CGlobalAppln.AppTrialDaysRemaining = 0;
                        CGlobalAppln.AppRegistrationMsg = "Violation of software license. Please contact software vendor.";
                        return CGlobalAppln.AppRegistrationMsg;
                    }
                    // Today's date is written in the current culture's short format.
                    // Registration_GetTrialDaysRemaining later reads it back with DateTime.Parse,
                    // which also uses the current culture.
                    firstUseDate = DateTime.Today.ToShortDateString();
                    firstUseDate = CGlobalAppln.EncryptedString_Base64(firstUseDate);
                    strSql = "INSERT INTO " + tableName + " ("
                            + "Data1"
                            + ") VALUES("
                            + "'" + firstUseDate.Replace("'", "''") + "'"
                            + ")";
                    SQL = strSql; //for error reporting
                    result = _oData.DbSet("Action", strSql);
                    if (result != "True")
                    {
                        return (result + "; SQL: " + strSql);
                    }
                }
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception [Registration_SaveData_FirstUseDate] => " + ex.Message;
            }
        }

        /// <summary>
        /// Works out whether the app is registered and how many trial days remain, storing both on
        /// CGlobalAppln. A stored license value takes priority over the date. It clears
        /// AppRegistered first, so the flag is true only after a successful license match. Both
        /// license outcomes return "True", so callers read the result from the CGlobalAppln fields
        /// rather than from the return value.
        /// </summary>
        public string Registration_GetTrialDaysRemaining()
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            string firstUseDate = "";
            string licKey="";

            try
            {
                CGlobalAppln.AppRegistered = false;

                tableName = "Register";
                strSql = "SELECT Data1, Data2 FROM " + tableName;

                SQL = strSql; //for error reporting

                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                foreach (DataRow lDataRowData in DataTableObject.Rows)
                {
                    firstUseDate = lDataRowData[0].ToString();
                    licKey = lDataRowData[1].ToString();
                    break;
                }
                // A license that does not match after decrypting does not fall back to the trial
                // date: remaining days become 0 straight away.
                if (licKey != "")
                {
                    licKey = CGlobalAppln.DecryptedString_Base64(licKey);
                    if (licKey == CGlobalAppln.AppLicenseKey)
                        CGlobalAppln.AppRegistered = true;
                    else
                    {
                        CGlobalAppln.AppTrialDaysRemaining = 0;
                        CGlobalAppln.AppRegistrationMsg = "Invalid License Key. Please contact software vendor.";
                    }
                    return "True";
                }
                if (firstUseDate != "")
                {
                    firstUseDate = CGlobalAppln.DecryptedString_Base64(firstUseDate);
                    // DateTime.Parse throws if the decrypted text is not a readable date in the
                    // current culture. The catch then returns the exception text, and the trial
                    // fields stay as they were.
                    DateTime firstUseDateDT = DateTime.Parse(firstUseDate);
                    firstUseDateDT = firstUseDateDT.AddDays(CGlobalAppln.AppTrialDays);
                    // The days left are the first-use date plus AppTrialDays, minus today. For
                    // example, with AppTrialDays 30 and first use 25 days ago, the result is 5. At
                    // 31 days ago it is -1, because TimeSpan.Days can be negative.
                    TimeSpan timeSpan = firstUseDateDT - DateTime.Today;
                    CGlobalAppln.AppTrialDaysRemaining = timeSpan.Days;
                }
                else
                {
                    // With no stored date, the full trial is assumed but not saved;
                    // Registration_SaveData_FirstUseDate does the saving. Rows that exist but have
                    // a blank date still count as tampering, as they do there.
                    CGlobalAppln.AppTrialDaysRemaining = CGlobalAppln.AppTrialDays;
                    result = Registration_GetTableRecCount();
                    if ((MainTableRecCount != "0") || (result != "True"))
                    {
                        //some serious tamper has happened
                        CGlobalAppln.AppTrialDaysRemaining = 0;
                        CGlobalAppln.AppRegistrationMsg = "Violation of software license. Please contact software vendor.";
                    }
                }
               
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception [Registration_GetTrialDaysRemaining] => " + ex.Message;
            }
        }

        /// <summary>
        /// Counts the rows in Register and stores the count in MainTableRecCount. It also
        /// overwrites SQL and DataTableObject, which matters to the registration methods that call
        /// it partway through.
        /// </summary>
        private string Registration_GetTableRecCount()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            MainTableRecCount = "0";

            try
            {
                tableName = "Register";
                strSql = "SELECT count(*) FROM " + tableName;

                SQL = strSql; //for error reporting

                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                foreach (DataRow lDataRowData in DataTableObject.Rows)
                {
                    // count(*) always returns exactly one row, so the first row holds the count.
                    MainTableRecCount = lDataRowData[0].ToString();
                    break;
                }
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception [Registration_GetTableRecCount] => " + ex.Message;
            }
        }

        /// <summary>
        /// Encrypts CGlobalAppln.AppLicenseKey into Data2 and marks the app registered. The UPDATE
        /// has no WHERE clause and no check of how many rows changed, so every Register row gets
        /// the value. If the table is empty, no row changes, but the method still sets
        /// AppRegistered and returns "True".
        /// </summary>
        public string Registration_SaveData_LicenseKey()
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            string licKey = "";
            
            try
            {
                tableName = "Register";
                licKey = CGlobalAppln.EncryptedString_Base64(CGlobalAppln.AppLicenseKey);

                strSql = "UPDATE " + tableName + " SET ";
                strSql = strSql + "Data2 = '" + licKey.Replace("'","''") + "'";

                SQL = strSql; //for error reporting

                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                CGlobalAppln.AppRegistered = true;
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception [Registration_SaveData_LicenseKey] => " + ex.Message;
            }
        }

        /// <summary>
        /// Fills DataTableObject with each user name once, in alphabetical order.
        /// GetDistinctUserNames builds the same query.
        /// </summary>
        public string GetDistinctUsers()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "Users";
            strSql = "SELECT DISTINCT UserName";
            strSql = strSql + " FROM " + tableName + " ORDER BY UserName";
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }
        public string GetDistinctUserNames()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "Users";
            strSql = "SELECT DISTINCT UserName";
            strSql = strSql + " FROM " + tableName + " ORDER BY UserName";
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }
        /// <summary>
        /// Checks whether pNewUserName is already taken. pId "0" means a new user, so any match
        /// counts. Any other pId leaves that user's own row out, so saving a user under their
        /// current name is not flagged. For example, editing user 5 to the name of user 8 sets
        /// NewUserNamePresent to true and UserId to "8". pId is spliced unquoted, so it must be
        /// numeric.
        /// </summary>
        public string CheckUserNameExists(string pNewUserName,string pId)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            NewUserNamePresent = false;
            // UserId is reset here, so it stays "0" when no clashing row is found.
            UserId = "0";
            tableName = "Users";
            if (pId == "0")
            {
                strSql = "SELECT [Id]";
                strSql = strSql + " FROM " + tableName + " WHERE UserName = '" + pNewUserName.Replace("'", "''") + "'";
            }
            else
            {
                strSql = "SELECT [Id]";
                strSql = strSql + " FROM " + tableName + " WHERE UserName = '" + pNewUserName.Replace("'", "''") + "'"
                                + " AND [Id] != " + pId;
            }
            try
            {
                NewUserNamePresent = false;
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                foreach (DataRow lDataRowData in DataTableObject.Rows)
                {
                    NewUserNamePresent = true;
                    UserId = lDataRowData[0].ToString();
                    break;
                }
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// A return of "True" only means the query ran. Whether the name and password matched is
        /// reported through UserNamePwdValid, which is cleared before the query.
        /// </summary>
        public string IsUserNamePwdValid(string pNewUserName, string pPwd)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "Users";
            strSql = "SELECT Username";
            strSql = strSql + " FROM " + tableName;
            strSql = strSql + " WHERE UserName = '" + pNewUserName.Replace("'", "''") + "'";
            strSql = strSql + " AND Password = '" + pPwd.Replace("'", "''") + "'";
            try
            {
                UserNamePwdValid = false;
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                foreach (DataRow lDataRowData in DataTableObject.Rows)
                {
                    UserNamePwdValid = true;
                    break;
                }
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// The row comes back in this column order: 0 UserName, 1 Password, 2 Fname, 3 Lname, 4
        /// Yearborn, 5 Gender, 6 Grade, 7 LastWordList. pId is spliced unquoted.
        /// </summary>
        public string GetData_UserById(string pId)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "Users";
            strSql = "SELECT ";
            strSql = strSql + "[UserName], [Password], Fname, Lname, Yearborn, Gender, Grade, LastWordList";
            strSql = strSql + " FROM " + tableName + " WHERE [Id] = " + pId;
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;

                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        public string UpdateData_UserLastLoginDatetime(string pId)
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            
            tableName = "Users";
            strSql = "UPDATE " + tableName + " SET ";
            // DateTime.Now is written in the current culture's format between # signs, the Access
            // date-literal delimiters.
            strSql = strSql + "[LastLoginDatetime] = #" + DateTime.Now.ToString() + "#";
            strSql = strSql + " WHERE [Id] = " + pId;

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Saves the name of the word list the user last used, so GetData_UserById can return it
        /// later as LastWordList.
        /// </summary>
        public string UpdateData_UserLastWordList(string pId,string pLastWordList)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "Users";
            strSql = "UPDATE " + tableName + " SET ";
            strSql = strSql + "[LastWordList] = '" + pLastWordList.Replace("'", "''") + "'";
            strSql = strSql + " WHERE [Id] = " + pId;

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// pId "0" inserts a new user and any other pId updates that row by Id. After an insert,
        /// UserId is set to MAX([Id]) of Users.
        /// </summary>
        public string SaveData_UserName(string pId,string pNewUserName,string pPwd,string pFname,string pLname
                                         ,string pYearBorn,string pGender,string pGrade)
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            
            tableName = "Users";
            if (pId == "0")
            {
                strSql = "INSERT INTO " + tableName + " ("
                        + "[UserName], [Password], Fname, Lname, Yearborn, Gender, Grade";
                strSql = strSql + ") VALUES("
                    + "'" + pNewUserName.Replace("'", "''") + "'"
                    + ",'" + pPwd.Replace("'", "''") + "'"
                    + ",'" + pFname.Replace("'", "''") + "'"
                    + ",'" + pLname.Replace("'", "''") + "'"
                    + ",'" + pYearBorn.Replace("'", "''") + "'"
                    + ",'" + pGender.Replace("'", "''") + "'"
                    + ",'" + pGrade.Replace("'", "''") + "'"
                    + ")";
            }
            else
            {
                strSql = "UPDATE " + tableName + " SET ";
                strSql = strSql + "[UserName] = '" + pNewUserName.Replace("'", "''") + "'"
                        + ",[Password] = '" + pPwd.Replace("'", "''") + "'"
                        + ",[Fname] = '" + pFname.Replace("'", "''") + "'"
                        + ",[Lname] = '" + pLname.Replace("'", "''") + "'"
                        + ",Yearborn='" + pYearBorn.Replace("'", "''") + "'"
                        + ",Gender='" + pGender.Replace("'", "''") + "'"
                        + ",Grade='" + pGrade.Replace("'", "''") + "'"
                        + " WHERE [Id] = " + pId;
            }

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                // The MAX([Id]) lookup assumes the row just inserted has the largest Id, which
                // holds only if nothing else inserted a user in between.
                if (pId == "" || pId == "0")
                {
                    strSql = "SELECT MAX([Id]) FROM " + tableName;
                    result = _oData.DbSet("SelectMultiRows", strSql);
                    if (result != "True")
                    {
                        return (result + "; SQL=" + strSql);
                    }
                    DataTableObject = _oData.DbOutputDataTable;
                    foreach (DataRow lDataRowData in DataTableObject.Rows)
                    {
                        UserId = lDataRowData[0].ToString();
                        break;
                    }

                }
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Writes only the name and password, so the other Users columns get their table defaults.
        /// Unlike SaveData_UserName, it does not set UserId.
        /// </summary>
        public string InsertUserNameAndPwd(string pNewUserName, string pPwd)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "Users";
            
            strSql = "INSERT INTO " + tableName + " ("
                    + "[UserName], [Password]";
            strSql = strSql + ") VALUES("
                + "'" + pNewUserName.Replace("'", "''") + "'"
                + ",'" + pPwd.Replace("'", "''") + "'"
                + ")";

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Returns each word-list group owned by pUsername once, in alphabetical order.
        /// </summary>
        public string GetDistinctWordlistGroup(string pUsername)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            strSql = "SELECT DISTINCT WordlistGroup";
            strSql = strSql + " FROM " + tableName + " WHERE UserName = '" + pUsername.Replace("'", "''") + "'"
            + " ORDER BY WordlistGroup";

            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }
        
        /// <summary>
        /// Without DISTINCT, a group appears once for each row it has in WordListShared.
        /// </summary>
        public string GetWordlistGroupShared()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordListShared";
            strSql = "SELECT WordlistGroup";
            strSql = strSql + " FROM " + tableName + " ORDER BY WordlistGroup";

            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Returns only the Ids of the words in one group. When pWordFilter is exactly "Start With
        /// Letter", it also keeps only words that begin with the trimmed pWordFilterData. Any other
        /// filter value adds no condition.
        /// </summary>
        public string GetWordsByWordListGroup(string pWordListGroup,string pWordFilter,string pWordFilterData)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            strSql = "SELECT [Id]";
            strSql = strSql + " FROM " + tableName + " WHERE [WordListGroup] = '" + pWordListGroup.Replace("'", "''") + "'";
            if (pWordFilter == "Start With Letter")
                strSql = strSql + " AND [Word] LIKE '" + pWordFilterData.Trim().Replace("'", "''") + "%'";
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Builds the word browser query. Each non-blank filter adds a prefix LIKE condition,
        /// joined by AND. For example, pFilterWord "ca" with pFilterWordlistGroup "Gr" gives WHERE
        /// [Word] LIKE 'ca%' AND [WordlistGroup] LIKE 'Gr%' ORDER BY [Word]. Results are in column
        /// order 0 Id, 1 Word, 2 Synonyms, 3 Definition, 4 WordlistGroup, 5 Keywords, 6
        /// PronunciationUrl, 7 MyNotes, 8 InsertDatetime, 9 PronouncedAs, 10 UsageExamples.
        /// </summary>
        public string GetWordList(string pFilterWord, string pFilterWordlistGroup, string pFilterKeywords, string pSort)
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            string whereClause = "";

            tableName = "WordList";
            strSql = "SELECT [Id], [Word], Synonyms, Definition"
                   + ", [WordlistGroup], [Keywords], PronunciationUrl, MyNotes, InsertDatetime, PronouncedAs, UsageExamples"
                   + " FROM " + tableName;
            if (pFilterWord.Trim() != "")
            {
                // whereClause is always empty at this point. The branch only matters in the group
                // block below, where it decides between starting with WHERE and continuing with
                // AND.
                if (whereClause == "")
                {
                    whereClause = " WHERE [Word] LIKE '" + pFilterWord.Trim().Replace("'", "''") + "%'";
                }
                else
                {
                    whereClause = whereClause + " AND [Word] LIKE '" + pFilterWord.Trim().Replace("'", "''") + "%'"; ;
                }
            }
            if (pFilterWordlistGroup.Trim() != "")
            {
                if (whereClause == "")
                {
                    whereClause = " WHERE [WordlistGroup] LIKE '" + pFilterWordlistGroup.Trim().Replace("'", "''") + "%'";
                }
                else
                {
                    whereClause = whereClause + " AND [WordlistGroup] LIKE '" + pFilterWordlistGroup.Trim().Replace("'", "''") + "%'";
                }
            }
            strSql = strSql + whereClause;
            // Only "" or "ASC" gives ascending order; any other value sorts descending.
            if (pSort == "" || pSort == "ASC")
                strSql = strSql + " ORDER BY [Word]" ;
            else
                strSql = strSql + " ORDER BY [Word] DESC";

            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Results are in column order 0 Word, 1 Synonyms, 2 Definition, 3 WordListGroup, 4
        /// Keywords, 5 PronunciationUrl, 6 InsertDatetime, 7 PronouncedAs, 8 Reviewed, 9
        /// DifficultyLevel, 10 MyNotes. pId is spliced unquoted.
        /// </summary>
        public string GetWordDataById(string pId)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            strSql = "SELECT [Word], Synonyms, Definition"
                   + ", [WordListGroup], [Keywords], PronunciationUrl, InsertDatetime, PronouncedAs, Reviewed, DifficultyLevel, MyNotes"
                   + " FROM " + tableName + " WHERE [Id] = " + pId;
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// There is no group or user condition, so a word found in several lists returns one row
        /// for each.
        /// </summary>
        public string GetWordDataByWord(string pWord)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            strSql = "SELECT [Id], Synonyms, Definition"
                   + ", [WordListGroup], [Keywords], PronunciationUrl, InsertDatetime, PronouncedAs"
                   + " FROM " + tableName + " WHERE [Word] = '" + pWord.Replace("'", "''") + "'";
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Looks for a word within one group and puts the first match's Id in WordId. When nothing
        /// matches, WordId is not changed. A caller who needs to detect absence must reset WordId
        /// to "0" or "" before the call.
        /// </summary>
        public string CheckWordExist(string pWord,string pWordList)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            strSql = "SELECT [Id]";
            strSql = strSql + " FROM " + tableName + " WhERE [Word] = '" + pWord.Replace("'", "''") + "'";
            strSql = strSql + " AND WordListGroup = '" + pWordList.Replace("'", "''") + "'";
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                foreach (DataRow lDataRowData in DataTableObject.Rows)
                {
                    WordId = lDataRowData[0].ToString();
                    break;
                }
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Saves the Word* fields plus UserName into WordList, inserting when WordId is "" or "0"
        /// and updating by Id otherwise. After an insert, WordId holds the MAX([Id]) value, so
        /// saving again on the same instance updates that row instead of adding a second one.
        /// </summary>
        public string SaveData_Word()
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            
            tableName = "WordList";
            if (WordId == "0" || WordId == "")
            {
                strSql = "INSERT INTO " + tableName + " ("
                    + "Word, Synonyms, Definition, WordlistGroup, [Keywords], PronunciationUrl,PronouncedAs,UsageExamples, UserName";
                strSql = strSql + ") VALUES("
                + "'" + Word.Replace("'", "''") + "'"
                + ",'" + WordSynonyms.Replace("'", "''") + "'"
                + ",'" + WordDefinition.Replace("'", "''") + "'"
                + ",'" + WordListGroup.Replace("'", "''") + "'"
                + ",'" + WordKeywords.Replace("'", "''") + "'"
                + ",'" + WordPronunciationUrl.Replace("'", "''") + "'"
                + ",'" + WordPronouncedAs.Replace("'", "''") + "'"
                + ",'" + UsageExamples.Replace("'", "''") + "'"
                + ",'" + UserName.Replace("'", "''") + "'"
                + ")";
            }
            else
            {
                strSql = "UPDATE " + tableName + " SET ";
                strSql = strSql + "Word='" + Word.Replace("'", "''") + "'"
                        + ",Synonyms='" + WordSynonyms.Replace("'", "''") + "'"
                        + ",Definition='" + WordDefinition.Replace("'", "''") + "'"
                        + ",WordlistGroup='" + WordListGroup.Replace("'", "''") + "'"
                        + ",[Keywords]='" + WordKeywords.Replace("'", "''") + "'"
                        + ",[PronunciationUrl]='" + WordPronunciationUrl.Replace("'", "''") + "'"
                        + ",[PronouncedAs]='" + WordPronouncedAs.Replace("'", "''") + "'"
                        + ",[UsageExamples]='" + UsageExamples.Replace("'", "''") + "'"
                        + ",[UserName]='" + UserName.Replace("'", "''") + "'"
                            + " Where [Id]=" + WordId;
            }

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                if (WordId == "" || WordId == "0")
                {
                    // Like SaveData_UserName, this assumes the newest row has the highest Id.
                    strSql = "SELECT MAX([Id]) FROM " + tableName;
                    result = _oData.DbSet("SelectMultiRows", strSql);
                    if (result != "True")
                    {
                        return (result + "; SQL=" + strSql);
                    }
                    DataTableObject = _oData.DbOutputDataTable;
                    foreach (DataRow lDataRowData in DataTableObject.Rows)
                    {
                        WordId = lDataRowData[0].ToString();
                        break;
                    }
                    
                }
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [SaveData_Word]: " + ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Writes only WordMyNotes, using the row that WordId points to.
        /// </summary>
        public string UpdateData_WordMyNotes()
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            
            tableName = "WordList";
            if (WordId != "")
            {
                strSql = "UPDATE " + tableName + " SET ";
                strSql = strSql + "MyNotes='" + WordMyNotes.Replace("'", "''") + "'"
                        + " Where [Id]=" + WordId;
            }

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [UpdateData_WordMyNotes]: " + ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Keyed only on Word, so every WordList row with this word is updated, whatever its group
        /// or user. It writes PronouncedAs, PronunciationUrl, Synonyms and Definition together.
        /// </summary>
        public string UpdateData_WordPronouncedAs()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            if (Word != "")
            {
                strSql = "UPDATE " + tableName + " SET ";
                strSql = strSql + "PronouncedAs='" + WordPronouncedAs.Replace("'", "''") + "'"
                        + ",[PronunciationUrl]='" + WordPronunciationUrl.Replace("'", "''") + "'"
                        + ",Synonyms='" + WordSynonyms.Replace("'", "''") + "'"
                        + ",Definition='" + WordDefinition.Replace("'", "''") + "'"
                        + " Where [Word]='" + Word.Replace("'", "''") + "'";
            }

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [UpdateData_WordPronouncedAs]: " + ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Like UpdateData_WordPronouncedAs, it matches on Word alone, so every row with that word
        /// gets the same UsageExamples.
        /// </summary>
        public string UpdateData_UsageExamples()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            if (Word != "")
            {
                strSql = "UPDATE " + tableName + " SET ";
                strSql = strSql + "UsageExamples='" + UsageExamples.Replace("'", "''") + "'"
                        + " Where [Word]='" + Word.Replace("'", "''") + "'";
            }

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [UpdateData_UsageExamples]: " + ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Narrows the update to one word within one user's group. pDifficultyLevel goes in
        /// unquoted, so it must be numeric text.
        /// </summary>
        public string UpdateData_WordDifficultyLevel(string pDifficultyLevel,string pUsername,string pWordList)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            if (Word != "")
            {
                strSql = "UPDATE " + tableName + " SET ";
                strSql = strSql + "DifficultyLevel=" + pDifficultyLevel + "";
                strSql = strSql + " Where [Word]='" + Word.Replace("'", "''") + "'";
                strSql = strSql + " AND [Username]='" + pUsername.Replace("'", "''") + "'";
                strSql = strSql + " AND [WordListGroup]='" + pWordList.Replace("'", "''") + "'";
            }

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [UpdateData_WordDifficultyLevel]: " + ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Raises the Reviewed count for one word within a user's group by one. It reads the first
        /// matching row's value, adds one, writes the new value to all matching rows, and copies it
        /// into WordReviewedCount. For example, Reviewed 3 becomes 4. If no row matches, the count
        /// starts at 0, so 1 is written to no rows and still reported.
        /// </summary>
        public string UpdateData_WordReviewed(string pUsername, string pWordList)
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            int wordReviewedCount = 0;

            tableName = "WordList";

            try
            {
                if (Word != "")
                {
                    strSql = "SELECT Reviewed";
                    strSql = strSql + " FROM " + tableName;
                    strSql = strSql + " Where [Word]='" + Word.Replace("'", "''") + "'";
                    strSql = strSql + " AND [Username]='" + pUsername.Replace("'", "''") + "'";
                    strSql = strSql + " AND [WordListGroup]='" + pWordList.Replace("'", "''") + "'";

                    result = _oData.DbSet("SelectMultiRows", strSql);
                    if (result != "True")
                    {
                        return (result + "; SQL=" + strSql);
                    }
                    DataTableObject = _oData.DbOutputDataTable;
                    foreach (DataRow lDataRowData in DataTableObject.Rows)
                    {
                        // int.Parse throws on a null Reviewed, because it ToStrings to "". The
                        // catch then returns the error text before any update is made.
                        wordReviewedCount = int.Parse(lDataRowData[0].ToString());
                        break;
                    }
                    wordReviewedCount++;

                    strSql = "UPDATE " + tableName + " SET ";
                    strSql = strSql + "Reviewed=" + wordReviewedCount.ToString() + "";
                    strSql = strSql + " Where [Word]='" + Word.Replace("'", "''") + "'";
                    strSql = strSql + " AND [Username]='" + pUsername.Replace("'", "''") + "'";
                    strSql = strSql + " AND [WordListGroup]='" + pWordList.Replace("'", "''") + "'";

                    result = _oData.DbSet("Action", strSql);
                    if (result != "True")
                    {
                        return (result + "; SQL: " + strSql);
                    }
                    DataTableObject = _oData.DbOutputDataTable;

                    foreach (DataRow lDataRowData in DataTableObject.Rows)
                    {
                        WordReviewedCount = lDataRowData[0].ToString();
                        break;
                    }
                    // WordReviewedCount ends up as the incremented local count in every case,
                    // replacing whatever the loop above assigned.
                    WordReviewedCount = wordReviewedCount.ToString();

                }
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [UpdateData_WordReviewed]: " + ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Deletes the WordList row whose Id is the current WordId, which is spliced unquoted.
        /// </summary>
        public string DeleteData_Word()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "WordList";
            strSql = "DELETE FROM " + tableName;
            strSql = strSql + " Where [Id]=" + WordId;

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [DeleteData_Word]: " + ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Puts the largest TestId in PracticeTest into TestId. TestId starts at "0" and stays "0"
        /// if the query fails.
        /// </summary>
        public string GetLastTestId()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "PracticeTest";
            strSql = "SELECT MAX([TestId]) FROM " + tableName;

            try
            {
                TestId = "0";
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                foreach (DataRow lDataRowData in DataTableObject.Rows)
                {

                    // MAX over an empty table returns one row with a null value, which ToStrings
                    // to "". That case is mapped to "0".
                    if (lDataRowData[0].ToString().Trim() == "")
                    {
                        TestId = "0";
                        break;
                    }
                    TestId = lDataRowData[0].ToString();
                    break;
                }
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [GetLastTestId]: " + ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Saves the test header for the current TestId. The first call for a TestId inserts the
        /// full row. Later calls update only the completed count, the correct count and EndTime, so
        /// the word list, the word total and StartTime keep their first-saved values. The lookup
        /// runs before the try block, so an exception there reaches the caller instead of being
        /// returned as text.
        /// </summary>
        public string SavePracticeTest()
        {
            string result = "";
            string strSql = "";
            string tableName = "";
            string Id = "0";

            tableName = "PracticeTest";
            strSql = "SELECT [Id] FROM " + tableName + " WHERE TestId = " + TestId;
            result = _oData.DbSet("SelectMultiRows", strSql);
            if (result != "True")
            {
                return (result + "; SQL=" + strSql);
            }
            DataTableObject = _oData.DbOutputDataTable;
            foreach (DataRow lDataRowData in DataTableObject.Rows)
            {
                Id = lDataRowData[0].ToString();
                break;
            }
            // Id keeps its "0" starting value when no row has this TestId, and that is what
            // selects the INSERT branch.
            if (Id == "0")
            {
                strSql = "INSERT INTO " + tableName + " ("
                    + "[TestId], [UserId], WordListGroup, NbrOfWordsInTestSelected, NbrOfWordsCompleted, NbrOfWordsCorrect, StartTime, EndTime";
                strSql = strSql + ") VALUES("
                + "" + TestId + ""
                + "," + UserId + ""
                + ",'" + WordListGroup.Replace("'", "''") + "'"
                + "," + TestNbrOfWords + ""
                + "," + TestNbrOfWordsCompleted + ""
                + "," + TestNbrOfWordsCorrect + ""
                + ",#" + TestStartTime + "#"
                + ",#" + TestEndTime + "#"
                + ")";
            }
            else
            {
                strSql = "UPDATE " + tableName + " SET ";
                strSql = strSql + "NbrOfWordsCompleted=" + TestNbrOfWordsCompleted + ""
                        + ",NbrOfWordsCorrect=" + TestNbrOfWordsCorrect + ""
                        + ",EndTime=#" + TestEndTime + "#"
                            + " Where [Id]=" + Id;
            }

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        /// <summary>
        /// Adds one PracticeTestDetails row for each answered word. The row is linked to TestId and
        /// numbered by TestNbrOfWordsCompleted, so that counter must already hold the current
        /// word's position.
        /// </summary>
        public string SavePracticeTestDetails()
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "PracticeTestDetails";

            strSql = "INSERT INTO " + tableName + " ("
                    + "[TestId], WordNumber, TestWord, EnteredWord";
            strSql = strSql + ") VALUES("
            + "" + TestId + ""
            + "," + TestNbrOfWordsCompleted + ""
            + ",'" + TestWord.Replace("'", "''") + "'"
            + ",'" + EnteredWord.Replace("'", "''") + "'"
            + ")";

            try
            {
                result = _oData.DbSet("Action", strSql);
                if (result != "True")
                {
                    return (result + "; SQL: " + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return ("Exception: [SavePracticeTestDetails]: " + ex.Message + "; SQL: " + strSql);
            }
        }
    
        /// <summary>
        /// Lists one user's test headers with the latest StartTime first. pUserId is spliced
        /// unquoted.
        /// </summary>
        public string GetTestByUserId(string pUserId)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "PracticeTest";
            strSql = "SELECT [Id], [TestId], WordListGroup, NbrOfWordsInTestSelected, NbrOfWordsCompleted, NbrOfWordsCorrect, StartTime, EndTime";
            strSql = strSql + " FROM " + tableName + " WHERE [UserId] = " + pUserId + "";
            strSql = strSql + " ORDER BY StartTime DESC";
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }

        public string GetTestDetailsByTestId(string pTestId)
        {
            string result = "";
            string strSql = "";
            string tableName = "";

            tableName = "PracticeTestDetails";
            // The fifth column is a constant empty string, which keeps InsertDatetime at index 5
            // for callers that read the columns by position.
            strSql = "SELECT [Id], WordNumber, TestWord, EnteredWord, '', InsertDatetime";
            strSql = strSql + " FROM " + tableName + " WHERE [TestId] = " + pTestId + "";
            strSql = strSql + " ORDER BY WordNumber";
            try
            {
                result = _oData.DbSet("SelectMultiRows", strSql);
                if (result != "True")
                {
                    return (result + "; SQL=" + strSql);
                }
                DataTableObject = _oData.DbOutputDataTable;
                return "True";
            }
            catch (Exception ex)
            {
                return (ex.Message + "; SQL: " + strSql);
            }
        }
    }
}
