/*
 * Checks CDataReadWrite against a real database file with xUnit. xUnit builds a new class instance
 * for each test, so the constructor deletes the file beside the library assembly and resets the
 * static registration fields, and each test starts from a fresh database. Dispose closes the
 * connection so the next constructor can delete the file. Execute opens a second, separate
 * connection through CWrapperData to plant rows the library would not write itself. The tests then
 * assert on the string results, on CGlobalAppln statics and on DataTableObject rows.
 */
using System;
using System.IO;
using mySpellingGenie;
using Xunit;

namespace Spelling.Tests
{
    public class DataTests : IDisposable
    {
        /// <summary>
        /// CodeBase is a file URI, so LocalPath turns it into a path whose folder holds the
        /// assembly and the database.
        /// </summary>
        private readonly string _Folder = Path.GetDirectoryName(new Uri(typeof(CDataReadWrite).Assembly.CodeBase).LocalPath);
        private readonly CDataReadWrite _Data;

        public DataTests()
        {
            // File.Delete does not throw when the file is missing, so the first test runs too.
            File.Delete(Path.Combine(_Folder, "mySpellingGenie.mdb"));
            // CGlobalAppln fields are static and outlive each test, so they are reset before the
            // next one reads them.
            CGlobalAppln.AppLicenseKey = "";
            CGlobalAppln.AppRegistrationMsg = "";
            _Data = new CDataReadWrite();
        }

        public void Dispose()
        {
            // This releases the file, which the next test's constructor deletes.
            _Data.DbClose();
            CGlobalAppln.AppLicenseKey = "";
        }

        // Writes straight into the database, as a tampering user would.
        private void Execute(string pSql)
        {
            // DbOpen("") with type "ACCESS" builds the connect string for the same file from the
            // folder and name.
            CWrapperData oData = new CWrapperData { DbDatasourceType = "ACCESS", DbServerName = _Folder, DbDatabaseName = "mySpellingGenie.mdb" };
            Assert.Equal("True", oData.DbOpen(""));
            Assert.Equal("True", oData.DbSet("Action", pSql));
            oData.DbClose();
        }

        [Fact]
        public void Open_GivesTrue()
        {
            Assert.Equal("True", _Data.DbConnectStatus);
            Assert.True(File.Exists(Path.Combine(_Folder, "mySpellingGenie.mdb")));
        }

        [Fact]
        public void Settings_TermsReadThenSaved()
        {
            // Starting from true proves GetData_Settings overwrites the flag with false on a fresh
            // database.
            CGlobalAppln.AppTermsAccepted = true;
            Assert.Equal("True", _Data.GetData_Settings());
            Assert.False(CGlobalAppln.AppTermsAccepted);
            Assert.Equal("True", _Data.SaveData_Settings_TermsAccepted());
            Assert.Equal("True", _Data.GetData_Settings());
            Assert.True(CGlobalAppln.AppTermsAccepted);
        }

        [Fact]
        public void Trial_FirstUseGivesFullTrial()
        {
            // With no first-use date stored yet, the full 30 days of AppTrialDays remain. Saving
            // the date twice on the same day still gives 30.
            Assert.Equal("True", _Data.Registration_GetTrialDaysRemaining());
            Assert.Equal(30, CGlobalAppln.AppTrialDaysRemaining);
            Assert.Equal("True", _Data.Registration_SaveData_FirstUseDate());
            Assert.Equal("True", _Data.Registration_SaveData_FirstUseDate());
            Assert.Equal("True", _Data.Registration_GetTrialDaysRemaining());
            Assert.Equal(30, CGlobalAppln.AppTrialDaysRemaining);
            Assert.False(CGlobalAppln.AppRegistered);
        }

        [Fact]
        public void Trial_FirstUseTenDaysBackGivesTwenty()
        {
            // The date is stored as Base64 of its short-date text, the way the Register table
            // keeps values. Ten days back gives 30 - 10 = 20.
            string date = CGlobalAppln.EncryptedString_Base64(DateTime.Today.AddDays(-10).ToShortDateString());
            Execute("INSERT INTO Register (Data1) VALUES ('" + date + "')");
            Assert.Equal("True", _Data.Registration_GetTrialDaysRemaining());
            Assert.Equal(20, CGlobalAppln.AppTrialDaysRemaining);
        }

        [Fact]
        public void Trial_RowWithoutFirstUseDateIsViolation()
        {
            // A Register row with an empty first-use date is refused. The preset 5 proves the
            // count is then forced to 0 with a "Violation" message.
            Execute("INSERT INTO Register (Data1, Data2) VALUES ('', '')");
            Assert.StartsWith("Violation", _Data.Registration_SaveData_FirstUseDate());
            CGlobalAppln.AppTrialDaysRemaining = 5;
            Assert.Equal("True", _Data.Registration_GetTrialDaysRemaining());
            Assert.Equal(0, CGlobalAppln.AppTrialDaysRemaining);
            Assert.StartsWith("Violation", CGlobalAppln.AppRegistrationMsg);
        }

        [Fact]
        public void Licence_StoredKeyMustMatch()
        {
            _Data.Registration_SaveData_FirstUseDate();
            // A stored key that differs from AppLicenseKey, here empty, gives no registration, 0
            // days and "Invalid License Key". Saving the matching key then registers.
            Execute("UPDATE Register SET Data2 = '" + CGlobalAppln.EncryptedString_Base64("SOME-KEY") + "'");
            Assert.Equal("True", _Data.Registration_GetTrialDaysRemaining());
            Assert.False(CGlobalAppln.AppRegistered);
            Assert.Equal(0, CGlobalAppln.AppTrialDaysRemaining);
            Assert.StartsWith("Invalid License Key", CGlobalAppln.AppRegistrationMsg);

            CGlobalAppln.AppLicenseKey = "TEST-KEY";
            Assert.Equal("True", _Data.Registration_SaveData_LicenseKey());
            Assert.Equal("True", _Data.Registration_GetTrialDaysRemaining());
            Assert.True(CGlobalAppln.AppRegistered);
        }

        [Fact]
        public void Users_CreateCheckLoginAndUpdate()
        {
            // Id "0" inserts a new user and sets UserId to the new id.
            Assert.Equal("True", _Data.SaveData_UserName("0", "anna", "secret", "Anna", "Lee", "2012", "F", "5"));
            string id = _Data.UserId;
            Assert.NotEqual("0", id);

            // "ANNA" finds "anna" from the point of view of user "0", so the name is taken.
            // Passing the owner's own id gives false.
            Assert.Equal("True", _Data.CheckUserNameExists("ANNA", "0"));
            Assert.True(_Data.NewUserNamePresent);
            Assert.Equal(id, _Data.UserId);
            Assert.Equal("True", _Data.CheckUserNameExists("anna", id));
            Assert.False(_Data.NewUserNamePresent);

            Assert.Equal("True", _Data.IsUserNamePwdValid("anna", "secret"));
            Assert.True(_Data.UserNamePwdValid);
            Assert.Equal("True", _Data.IsUserNamePwdValid("anna", "wrong"));
            Assert.False(_Data.UserNamePwdValid);

            // The existing id updates the row, which is why Grade reads "6" afterwards.
            Assert.Equal("True", _Data.SaveData_UserName(id, "anna", "secret", "Anna", "Lee", "2012", "F", "6"));
            Assert.Equal("True", _Data.InsertUserNameAndPwd("bob", "pw"));
            Assert.Equal("True", _Data.UpdateData_UserLastLoginDatetime(id));
            Assert.Equal("True", _Data.UpdateData_UserLastWordList(id, "Week 1"));
            Assert.Equal("True", _Data.GetData_UserById(id));
            Assert.Equal("6", _Data.DataTableObject.Rows[0]["Grade"].ToString());
            Assert.Equal("Week 1", _Data.DataTableObject.Rows[0]["LastWordList"].ToString());

            Assert.Equal("True", _Data.GetDistinctUsers());
            Assert.Equal(2, _Data.DataTableObject.Rows.Count);
            Assert.Equal("True", _Data.GetDistinctUserNames());
            // The names come back with anna first and bob second.
            Assert.Equal("bob", _Data.DataTableObject.Rows[1][0].ToString());
        }

        private void SaveWord(string pWord)
        {
            // WordId "0" makes SaveData_Word insert, and the new id is left in WordId, which the
            // caller reads after the third save.
            _Data.WordId = "0";
            _Data.Word = pWord;
            _Data.WordListGroup = "Week 1";
            _Data.UserName = "anna";
            Assert.Equal("True", _Data.SaveData_Word());
        }

        [Fact]
        public void Words_SaveFindListUpdateAndDelete()
        {
            SaveWord("apple");
            SaveWord("banana");
            SaveWord("berry");
            string id = _Data.WordId;
            _Data.WordSynonyms = "fruit";
            // With berry's id still in WordId, this save updates the row and keeps the id.
            Assert.Equal("True", _Data.SaveData_Word());
            Assert.Equal(id, _Data.WordId);

            // Clearing WordId proves CheckWordExist fills it again.
            _Data.WordId = "";
            Assert.Equal("True", _Data.CheckWordExist("berry", "Week 1"));
            Assert.Equal(id, _Data.WordId);
            Assert.Equal("True", _Data.GetWordDataByWord("berry"));
            Assert.Equal("fruit", _Data.DataTableObject.Rows[0]["Synonyms"].ToString());

            Assert.Equal("True", _Data.GetDistinctWordlistGroup("anna"));
            Assert.Single(_Data.DataTableObject.Rows);
            Assert.Equal("True", _Data.GetWordlistGroupShared());
            Assert.Empty(_Data.DataTableObject.Rows);
            // "Start With Letter" with "b" keeps banana and berry, 2 of the 3 words. Empty filters
            // keep all 3.
            Assert.Equal("True", _Data.GetWordsByWordListGroup("Week 1", "Start With Letter", "b"));
            Assert.Equal(2, _Data.DataTableObject.Rows.Count);
            Assert.Equal("True", _Data.GetWordsByWordListGroup("Week 1", "", ""));
            Assert.Equal(3, _Data.DataTableObject.Rows.Count);
            // "Week" matches "Week 1" and "DESC" sorts berry ahead of banana.
            Assert.Equal("True", _Data.GetWordList("b", "Week", "", "DESC"));
            Assert.Equal("berry", _Data.DataTableObject.Rows[0]["Word"].ToString());
            Assert.Equal(2, _Data.DataTableObject.Rows.Count);

            _Data.WordMyNotes = "two r's";
            _Data.WordPronouncedAs = "ber-ee";
            _Data.WordPronunciationUrl = "http://audio/berry";
            _Data.WordDefinition = "a small fruit";
            _Data.UsageExamples = "1. A ripe berry.";
            Assert.Equal("True", _Data.UpdateData_WordMyNotes());
            Assert.Equal("True", _Data.UpdateData_WordPronouncedAs());
            Assert.Equal("True", _Data.UpdateData_UsageExamples());
            Assert.Equal("True", _Data.UpdateData_WordDifficultyLevel("3", "anna", "Week 1"));
            Assert.Equal("True", _Data.UpdateData_WordReviewed("anna", "Week 1"));
            // Each call adds one review, so two calls give "2".
            Assert.Equal("True", _Data.UpdateData_WordReviewed("anna", "Week 1"));
            Assert.Equal("2", _Data.WordReviewedCount);

            Assert.Equal("True", _Data.GetWordDataById(id));
            var row = _Data.DataTableObject.Rows[0];
            Assert.Equal("two r's", row["MyNotes"].ToString());
            Assert.Equal("ber-ee", row["PronouncedAs"].ToString());
            Assert.Equal("a small fruit", row["Definition"].ToString());
            Assert.Equal("3", row["DifficultyLevel"].ToString());
            Assert.Equal("2", row["Reviewed"].ToString());
            Assert.Equal("True", _Data.GetWordList("berry", "", "", ""));
            Assert.Equal("1. A ripe berry.", _Data.DataTableObject.Rows[0]["UsageExamples"].ToString());

            // This deletes the word held in WordId, berry, so a lookup by its id then gives no
            // rows.
            Assert.Equal("True", _Data.DeleteData_Word());
            Assert.Equal("True", _Data.GetWordDataById(id));
            Assert.Empty(_Data.DataTableObject.Rows);
        }

        private void SaveTest(string pTestId, DateTime pStart, string pCompleted)
        {
            _Data.TestId = pTestId;
            _Data.TestNbrOfWords = "2";
            _Data.TestNbrOfWordsCompleted = pCompleted;
            _Data.TestNbrOfWordsCorrect = pCompleted;
            _Data.TestStartTime = pStart.ToString();
            // The end time is always five minutes after the start.
            _Data.TestEndTime = pStart.AddMinutes(5).ToString();
            Assert.Equal("True", _Data.SavePracticeTest());
        }

        [Fact]
        public void PracticeTests_SaveListAndAnswers()
        {
            Assert.Equal("True", _Data.GetLastTestId());
            Assert.Equal("0", _Data.TestId);

            _Data.UserId = "7";
            _Data.WordListGroup = "Week 1";
            SaveTest("1", new DateTime(2026, 11, 20, 9, 0, 0), "1");
            // Saving test 1 again replaces its row, so user 7 ends with 2 tests, not 3, and the
            // kept row shows 2 completed.
            SaveTest("1", new DateTime(2026, 11, 20, 9, 0, 0), "2");
            SaveTest("2", new DateTime(2026, 12, 3, 9, 0, 0), "0");
            Assert.Equal("True", _Data.GetLastTestId());
            Assert.Equal("2", _Data.TestId);

            Assert.Equal("True", _Data.GetTestByUserId("7"));
            Assert.Equal(2, _Data.DataTableObject.Rows.Count);
            // The later test, 2, comes first in the list.
            Assert.Equal("2", _Data.DataTableObject.Rows[0]["TestId"].ToString());
            Assert.Equal("2", _Data.DataTableObject.Rows[1]["NbrOfWordsCompleted"].ToString());
            // EndTime comes back as a DateTime, not as the saved text.
            Assert.Equal(new DateTime(2026, 11, 20, 9, 5, 0), (DateTime)_Data.DataTableObject.Rows[1]["EndTime"]);

            _Data.TestId = "1";
            // TestNbrOfWordsCompleted gives each answer its position, and the details are listed
            // by it: apple, at 1, first; the misspelled "bery", at 2, second.
            foreach (string[] answer in new[] { new[] { "2", "berry", "bery" }, new[] { "1", "apple", "apple" } })
            {
                _Data.TestNbrOfWordsCompleted = answer[0];
                _Data.TestWord = answer[1];
                _Data.EnteredWord = answer[2];
                Assert.Equal("True", _Data.SavePracticeTestDetails());
            }
            Assert.Equal("True", _Data.GetTestDetailsByTestId("1"));
            Assert.Equal("apple", _Data.DataTableObject.Rows[0]["TestWord"].ToString());
            Assert.Equal("bery", _Data.DataTableObject.Rows[1]["EnteredWord"].ToString());
        }
    }
}
