/*
 * Two text loggers that buffer output in memory and append it to a file on flush, opening and
 * closing the file each time. DebugDumpStreamWriter works per instance, stamps lines with the time
 * and flushes itself when its buffer nears 64K characters. DumpData is all static, writes Data
 * records as hex dumps into one shared buffer and only reaches disk on Flush, to the file named by
 * InitDumpFile.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using libNetTrans.ConnectLayer;

namespace libNetTrans.DumpUtls
{
    class DebugDumpStreamWriter
    {
        private const int capacity = 1024*64;
        private readonly StringBuilder log;
        private string _filename;
        /// <summary>
        /// The setter discards its value; the name is fixed by the constructor and becomes null on
        /// failure or Close.
        /// </summary>
        public string FileName { get { return _filename; } set { } }
        public DebugDumpStreamWriter(string filename)
        {
            try
            {
                _filename = filename;

                // まず最初のサイズを決め打ちで64kb確保する
                // ドンピシャだとリサイズになるので、気持ち大きめに。
                log = new StringBuilder(capacity);
                StreamWriter writer = new StreamWriter(filename);
                writer.WriteLine(DateTime.Now.ToString());
                writer.WriteLine();
                writer.Close();
            }
            catch (Exception)
            {
                // A null name turns every later Write and Flush into a no-op, so a logger whose
                // file cannot be created fails silently.
                _filename = null;
            }
        }

        public void WriteLine(string str)
        {
            this.Write(DateTime.Now.ToString("HH:mm:ss:fff") + " " + str);
            this.Write("\n");
        }

        public void WriteLine()
        {
            this.Write("\n");
        }

        public void Write(string str)
        {
            if (_filename == null) return;

            // Flushes before appending when the total would reach 65536 characters, e.g. 65500
            // buffered plus 40 new; a single string longer than that is still appended whole after
            // the flush.
            if (log.Length + str.Length >= capacity)
            {
                this.Flush();
            }
            log.Append(str);
        }

        public void Flush()
        {
            if (_filename == null) return;

            try
            {
                // ※ 毎回 ハンドルを開いてログ出力し、ハンドルを閉じる。
                StreamWriter writer = new StreamWriter(_filename, true);
                writer.Write(log.ToString());
                writer.Close();
                // Cleared only after the write succeeds, so text from a failed flush stays
                // buffered for the next attempt.
                log.Length = 0;
            }
            catch (Exception) { }
        }

        public void Close()
        {
            this.Flush();
            _filename = null;
        }
    }

    public class DumpData
    {
        private static readonly DumpData instance;
        static DumpData()
        {
            DumpData.instance = new DumpData();
            DumpData.capacity = 1024 * 64;
            log = new StringBuilder(DumpData.capacity);
            fileName = string.Empty;
        }

        private DumpData() { }
        public static DumpData Instance { get { return instance; } }
        private static int capacity;
        private static StringBuilder log;
        private static string fileName;

        public static void InitDumpFile(string str = null)
        {
            // もし名前が指定されていなかったら現在の時間から名前を決める
            if (str == null)
            {
                str = DateTime.Now.ToString("yyMMdd_HHmmss");
            }

            fileName = "NetworkBufferDump" + str + ".log";

            // A plain StreamWriter overwrites any existing log of that name; unlike Flush, errors
            // here are not caught.
            StreamWriter writer = new StreamWriter(fileName);
            writer.WriteLine(DateTime.Now.ToString());
            writer.WriteLine();
            writer.Close();
        }

        public static void Write(ConnectLayer.Data buffer)
        {
            log.Append("type:\t"); log.Append(buffer.DType); log.Append("\n");
            log.Append("from:\t"); log.Append(buffer.FromId); log.Append("\n");
            log.Append("to:\t"); log.Append(buffer.ToId); log.Append("\n");
            log.Append("buffer:\t"); log.Append("\n");
            // Each byte becomes two uppercase hex digits, with a space after every fourth and a
            // newline after every 64th; five bytes 01 to 05 give "01020304 05".
            int num = 0;
            foreach (var data in buffer.Buffer)
            {
                log.Append(data.ToString("X2"));
                if (num % 4 == 3) log.Append(" ");
                if (num % 64 == 63) log.Append("\n");
                num++;
            }
        }

        public static void Flush()
        {
            try
            {
                StreamWriter writer = new StreamWriter(fileName, true);
                writer.Write(log.ToString());
                log.Length = 0;
                writer.Close();
            }
            catch (Exception) { }
        }
    }
}
