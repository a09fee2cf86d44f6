/*
 * Drives CGlobalSpeech's static synthesizer through one ordered test. The assembly attribute turns
 * off parallel runs because the test classes share CGlobalAppln statics and one database file.
 * Creating the object fills an empty voice name with an installed voice. Speech runs only while
 * read-aloud is on and a voice is set, and speaking after terminate returns an "Exception:"
 * message instead of throwing.
 */
using System.Speech.Synthesis;
using mySpellingGenie;
using Xunit;

// The classes share static state and one database file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Spelling.Tests
{
    public class SpeechTests
    {
        [Fact]
        public void ReadAloud_SpeaksOnlyWhenOnAndVoiceSet_AndFailsAfterTerminate()
        {
            CGlobalAppln.SettingsSpeechVoiceName = "";
            Assert.Equal("True", CGlobalSpeech.SpeechObjectCreate());
            Assert.NotEqual("", CGlobalAppln.SettingsSpeechVoiceName);
            string voice = CGlobalAppln.SettingsSpeechVoiceName;

            CGlobalAppln.SettingsReadAloud = true;
            Assert.Equal("True", CGlobalSpeech.SpeakText(true, "hello"));
            // Passing true starts asynchronous speech, which stays Speaking until it is cancelled.
            Assert.Equal(SynthesizerState.Speaking, CGlobalSpeech.SpeechObj.State);
            Assert.Equal("True", CGlobalSpeech.SpeakTextCancellAll());
            Assert.Equal(SynthesizerState.Ready, CGlobalSpeech.SpeechObj.State);

            CGlobalAppln.SettingsReadAloud = false;
            CGlobalSpeech.SpeakText(true, "hello");
            // With read-aloud off, or with no voice name, nothing is spoken and the state stays
            // Ready.
            Assert.Equal(SynthesizerState.Ready, CGlobalSpeech.SpeechObj.State);

            CGlobalAppln.SettingsReadAloud = true;
            CGlobalAppln.SettingsSpeechVoiceName = "";
            CGlobalSpeech.SpeakText(true, "hello");
            Assert.Equal(SynthesizerState.Ready, CGlobalSpeech.SpeechObj.State);

            // The voice name is restored so that later code sees it.
            CGlobalAppln.SettingsSpeechVoiceName = voice;
            Assert.Equal("True", CGlobalSpeech.SpeechObjectTerminate());
            Assert.StartsWith("Exception:", CGlobalSpeech.SpeakText(false, "hello"));
        }
    }
}
