/*
 * Wraps one shared speech synthesizer for the whole app. Creation sets it to full volume and a
 * slowed rate, and records the first installed voice's name in the app settings. Speaking only
 * happens when that name is non-empty and the read-aloud setting is on. Each method returns "True"
 * on success or an exception message string rather than throwing. Creation must run before
 * speaking or cancelling, since those use the field directly.
 */
using System;
using System.Windows.Forms;
using System.Speech.Synthesis;
using System.Management;

namespace mySpellingGenie
{
    public static class CGlobalSpeech
    {
        public static System.Speech.Synthesis.SpeechSynthesizer SpeechObj;

        public static string SpeechObjectCreate()
        {
            string res;
            try
            {
                SpeechObj = new System.Speech.Synthesis.SpeechSynthesizer();
                SpeechObj.Volume = 100;
                // Rate runs from -10 to 10 with 0 as normal, so -4 gives slower, clearer speech.
                SpeechObj.Rate = -4;

                // The loop breaks after one pass, so only the first installed voice is recorded.
                // With no voices installed, the setting keeps whatever value it had.
                foreach (var voice in SpeechObj.GetInstalledVoices())
                {
                    CGlobalAppln.SettingsSpeechVoiceName = voice.VoiceInfo.Name.ToString();
                    break;
                }

                res = "True";
            }
            catch (Exception ex)
            {
                res = "Exception: [SpeechObjectCreate] => " + ex.Message;
            }
            return res;
        }

        public static string SpeakText(bool pAsync, string pData)
        {
            try
            {
                // An empty voice name skips speech but still reports "True".
                if (CGlobalAppln.SettingsSpeechVoiceName != "")
                {
                    if (CGlobalAppln.SettingsReadAloud)
                    {
                        // The voice is selected on every call, so a changed setting takes effect
                        // on the next call.
                        SpeechObj.SelectVoice(CGlobalAppln.SettingsSpeechVoiceName);
                        if (pAsync)
                        {
                            SpeechObj.SpeakAsync(pData);
                        }
                        else
                        {
                            SpeechObj.Speak(pData);
                        }

                    }
                }
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception: [SpeakText] => " + ex.Message;
            }
        }

        public static string SpeakTextCancellAll()
        {
            try
            {
                // Queued speech is cancelled only while the synthesizer is speaking or paused.
                if (SpeechObj.State != System.Speech.Synthesis.SynthesizerState.Ready)
                {
                    SpeechObj.SpeakAsyncCancelAll();
                }
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception: [SpeakText] => " + ex.Message;
            }
        }

        public static string SpeechObjectTerminate()
        {
            try
            {
                // The synthesizer is disposed and the field cleared, so later calls to speak or
                // cancel return an exception message until it is created again.
                SpeechObj?.Dispose();
                SpeechObj = null;
                return "True";
            }
            catch (Exception ex)
            {
                return "Exception: [SpeechObjectTerminate] => " + ex.Message;
            }
        }
    }
}
