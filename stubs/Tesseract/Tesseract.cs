// Stand-in for the Tesseract .NET wrapper: called members only. The OCR itself is done by the
// tesseract command-line program (Debian package tesseract-ocr).
using System;
using System.Diagnostics;
using System.IO;

namespace Tesseract
{
    public enum EngineMode { TesseractOnly, LstmOnly, TesseractAndLstm, Default }

    /// <summary>An image file to read.</summary>
    public class Pix : IDisposable
    {
        internal string Path { get; private set; }

        public static Pix LoadFromFile(string filename)
        {
            if (!File.Exists(filename)) throw new IOException("Failed to load image: " + filename);
            return new Pix { Path = filename };
        }

        public void Dispose() { }
    }

    /// <summary>The recognised page of one image.</summary>
    public class Page : IDisposable
    {
        private readonly string _text;

        internal Page(string text) { _text = text; }

        public string GetText() { return _text; }

        public void Dispose() { }
    }

    /// <summary>Runs tesseract with a language and, when it holds that language, a tessdata folder.</summary>
    public class TesseractEngine : IDisposable
    {
        private readonly string _dataPath, _language;
        private readonly EngineMode _mode;

        public TesseractEngine(string datapath, string language, EngineMode engineMode)
        {
            _dataPath = datapath;
            _language = language;
            _mode = engineMode;
        }

        public Page Process(Pix image)
        {
            string args = "\"" + image.Path + "\" stdout -l " + _language;
            if (_mode != EngineMode.Default) args += " --oem " + (int)_mode;
            string data = (_dataPath ?? "").Replace('\\', System.IO.Path.DirectorySeparatorChar);
            if (File.Exists(System.IO.Path.Combine(data, _language + ".traineddata"))) args += " --tessdata-dir \"" + data + "\"";
            var info = new ProcessStartInfo("tesseract", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true };
            using (var p = System.Diagnostics.Process.Start(info))
            {
                p.ErrorDataReceived += (s, e) => { };
                p.BeginErrorReadLine();
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("tesseract failed on " + image.Path);
                return new Page(text);
            }
        }

        public void Dispose() { }
    }
}
