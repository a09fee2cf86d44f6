/*
 * Runs the library end to end with the arguments USER PASSWORD WORD. It opens the database and
 * works out the trial, logs the user in or creates them, looks the word up online and stores the
 * result in a word list. It then reads the word aloud, records a one-word practice test and waits
 * for an internet status check. One CDataReadWrite instance carries state from step to step
 * through its properties, so each save reads the fields set just before it, while the static
 * CDictionary, CGlobalSpeech and CGlobalAppln hold the rest. Fewer than three arguments throw
 * IndexOutOfRangeException before any step runs.
 */
using System;
using System.Data;
using System.Windows.Forms;
using mySpellingGenie;

namespace Example
{
    // Uses the library as a program would: Example USER PASSWORD WORD
    static class Program
    {
        /// <summary>
        /// The Windows Forms message loop started in step 7 expects a single-threaded apartment
        /// thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string strUser = args[0], strPassword = args[1], strWord = args[2], strList = "My words";

            // 1. Open the data and record the first use.
            CDataReadWrite oData = new CDataReadWrite();
            Console.WriteLine("1. Database: " + oData.DbConnectStatus);
            oData.Registration_SaveData_FirstUseDate();
            oData.Registration_GetTrialDaysRemaining();
            Console.WriteLine("   Trial days left: " + CGlobalAppln.AppTrialDaysRemaining + " " + CGlobalAppln.AppRegistrationMsg);

            // 2. Log in, creating the user when the name is new.
            oData.CheckUserNameExists(strUser, "0");
            // DataTests shows NewUserNamePresent as true when another user already holds the name,
            // compared without case, so false here means the name is free; id "0" makes
            // SaveData_UserName insert a new user.
            if (!oData.NewUserNamePresent)
                Console.WriteLine("2. New user: " + oData.SaveData_UserName("0", strUser, strPassword, "", "", "", "", ""));
            oData.IsUserNamePwdValid(strUser, strPassword);
            Console.WriteLine("   Login of '" + strUser + "' (id " + oData.UserId + "): " + (oData.UserNamePwdValid ? "valid" : "wrong password"));
            // A wrong password ends the run here, before anything is saved under that name.
            if (!oData.UserNamePwdValid)
                return;
            oData.UpdateData_UserLastLoginDatetime(oData.UserId);

            // 3. Look the word up online.
            CDictionary.WordLookup = strWord;
            CDictionary.GetWordDefinition();
            Console.WriteLine("3. Lookup of '" + strWord + "': " + (CDictionary.LastFetchError == "" ? "ok" : CDictionary.LastFetchError));
            Console.WriteLine("   Pronounced as: " + CDictionary.PronouncedAs);
            Console.Write("   Meanings:" + Environment.NewLine + CDictionary.WordMeanings);
            Console.WriteLine("   Synonyms: " + CDictionary.WordSynonyms);

            // 4. Save the word into the user's word list.
            oData.CheckWordExist(strWord, strList);
            // CheckWordExist above sets WordId to the stored word's id when the word is already in
            // this list, so the save below updates that row instead of adding a second one, as
            // DataTests expects.
            oData.Word = strWord;
            oData.WordListGroup = strList;
            oData.UserName = strUser;
            oData.WordPronouncedAs = CDictionary.PronouncedAs;
            oData.WordDefinition = CDictionary.WordMeanings;
            oData.WordSynonyms = CDictionary.WordSynonyms;
            oData.WordPronunciationUrl = CDictionary.AudioWavUrl;
            oData.UsageExamples = CDictionary.UsageExamples;
            Console.WriteLine("4. Save word: " + oData.SaveData_Word());
            // An empty word selects every word in lists matching the name and fills
            // DataTableObject, which the loop reads; DataTests shows a partial name such as "Week"
            // matching "Week 1".
            oData.GetWordList("", strList, "", "");
            foreach (DataRow oRow in oData.DataTableObject.Rows)
                Console.WriteLine("   '" + strList + "': " + oRow["Word"]);

            // 5. Read the word aloud.
            CGlobalSpeech.SpeechObjectCreate();
            Console.WriteLine("5. Read aloud: " + CGlobalSpeech.SpeakText(false, strWord));

            // 6. Record a one-word practice test.
            oData.GetLastTestId();
            // GetLastTestId leaves TestId at "0" on a new database, so the first test gets id 1; a
            // non-numeric TestId makes int.Parse throw.
            oData.TestId = (int.Parse(oData.TestId) + 1).ToString();
            oData.TestNbrOfWords = oData.TestNbrOfWordsCompleted = oData.TestNbrOfWordsCorrect = "1";
            oData.TestStartTime = oData.TestEndTime = DateTime.Now.ToString();
            oData.TestWord = oData.EnteredWord = strWord;
            // SavePracticeTestDetails takes TestNbrOfWordsCompleted as the answer's position, so
            // "1" also marks this word as the first answer.
            Console.WriteLine("6. Practice test " + oData.TestId + ": " + oData.SavePracticeTest() + ", answer: " + oData.SavePracticeTestDetails());
            oData.GetTestByUserId(oData.UserId);
            foreach (DataRow oRow in oData.DataTableObject.Rows)
                Console.WriteLine("   Test " + oRow["TestId"] + " at " + oRow["StartTime"] + ": " + oRow["NbrOfWordsCorrect"] + " of " + oRow["NbrOfWordsInTestSelected"] + " correct");
            // Nothing after this reads the database, so the connection is closed before the wait.
            oData.DbClose();

            // 7. Check the internet status under a message loop until the first check ends.
            CInternetStatus oStatus = new CInternetStatus();
            // A Windows Forms timer ticks only while a message loop runs, so Application.Run keeps
            // this thread pumping. Every 100 ms the tick looks for the check's result in
            // DebugString and then ends the loop. If that text never appears, the program waits
            // forever.
            Timer oPoll = new Timer { Interval = 100, Enabled = true };
            oPoll.Tick += (sender, e) => { if (oStatus.DebugString.Contains("InternetStatus =")) Application.ExitThread(); };
            Application.Run();
            Console.WriteLine("7. Internet status: " + oStatus.InternetStatus);
        }
    }
}
