// Stand-in for the Windows speech engine (System.Speech), which Mono does not have and which
// needs a sound device. Only what CGlobalSpeech calls is here. Speaking writes the voice and
// the text to standard output, so a run shows what would be spoken.
using System;
using System.Collections.ObjectModel;

namespace System.Speech.Synthesis
{
    public enum SynthesizerState { Ready, Speaking, Paused }

    public class VoiceInfo
    {
        public string Name { get; internal set; }
    }

    public class InstalledVoice
    {
        public VoiceInfo VoiceInfo { get; internal set; }
    }

    public class SpeechSynthesizer : IDisposable
    {
        private static readonly string[] _VoiceNames = { "Stand-in Voice" };
        private string _Voice = _VoiceNames[0];

        public int Volume { get; set; }
        public int Rate { get; set; }
        public SynthesizerState State { get; private set; }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            var voices = new InstalledVoice[_VoiceNames.Length];
            for (int i = 0; i < voices.Length; i++)
                voices[i] = new InstalledVoice { VoiceInfo = new VoiceInfo { Name = _VoiceNames[i] } };
            return new ReadOnlyCollection<InstalledVoice>(voices);
        }

        public void SelectVoice(string name)
        {
            if (Array.IndexOf(_VoiceNames, name) < 0)
                throw new ArgumentException("Cannot set voice. No matching voice is installed or the voice was disabled.", "name");
            _Voice = name;
        }

        public void Speak(string textToSpeak)
        {
            Console.WriteLine("[" + _Voice + "] " + textToSpeak);
        }

        // The text is written at once; the state stays Speaking until SpeakAsyncCancelAll.
        public void SpeakAsync(string textToSpeak)
        {
            State = SynthesizerState.Speaking;
            Speak(textToSpeak);
        }

        public void SpeakAsyncCancelAll()
        {
            State = SynthesizerState.Ready;
        }

        // The stand-in holds no audio device, so there is nothing to release.
        public void Dispose()
        {
        }
    }
}
