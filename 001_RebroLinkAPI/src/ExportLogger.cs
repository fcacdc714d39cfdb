/*
 * Appends indented text lines to a timestamped log file on the desktop. Initialize must run first:
 * before it, and after Uninitialize, every write and section call returns false and has no effect.
 * EnterSection and LeaveSection move a shared depth counter that Write turns into leading tabs, so
 * callers pair them around nested work.
 */
using System;
using System.IO;
using System.Text;

namespace RebroLinkBimRvCore
{
    public class ExportLogger
    {
        // クラス変数
        private static bool initialized;// ログ初期化フラグ
        private static int sectionLevel;// ログ書き込みのセクションレベル
        private static object lockObject;// オブジェクトロック用

        // ログファイルのフルパス
        private static string logFilePath;
        
        // 初期処理を行います。
        public static bool Initialize(string logFileName)
        {
            // デスクトップにログ出力フォルダを指定
            string logFilePathPrefix = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The path is the desktop log subfolder, then a timestamp, then logFileName and .log.
            // The timestamp has second resolution and no year, so two calls in the same second
            // with the same name share one file.
            logFilePathPrefix += @"\" + "Revitプロジェクト出力ログ\\";

            // ファイル名に日時を記録することで日時毎にログを履歴管理
            string dateFileName = System.DateTime.Now.ToString("MM月dd日HH時mm分ss秒");
            logFilePathPrefix += dateFileName;

            logFilePath = logFilePathPrefix + logFileName + ".log";

            // The prefix ends with the timestamp, so GetDirectoryName yields the log subfolder,
            // which is created on first use.
            if (!(System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(logFilePathPrefix))))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(logFilePathPrefix));
            }
            // オブジェクトロック用
            lockObject = new Dummy();

            // 初期化フラグを立てる
            initialized = true;

            // セクションを初期化
            sectionLevel = 0;

            return true;
        }

        // 終処理を行います。
        public static void Uninitialize()
        {
            // The lock object is kept; only the path, the flag and the depth are reset.
            logFilePath = null;

            // 初期化フラグを降ろす
            initialized = false;

            // セクションを初期化
            sectionLevel = 0;
        }

        // セクションを深くします。
        public static bool EnterSection()
        {
            // 初期化チェック
            if (initialized == false)
            {
                return false;
            }

            // 現在のセクションレベルを加算
            sectionLevel++;

            return true;
        }

        // セクションを浅くします。
        public static bool LeaveSection()
        {
            // 初期化チェック
            if (initialized == false)
            {
                return false;
            }

            // 現在のセクションレベルを減算
            sectionLevel--;

            return true;
        }

        // ログファイルに一行書き込みます。
        // 指定文字列の末尾に CR LF を挿入して出力を行います。
        public static bool WriteLine(string text)
        {
            // 一行出力するフラグが true で呼び出す
            return Write(text, true);
        }

        // ログファイルに書き込みます。
        // ※ isWrap : true で一行出力します。
        public static bool Write(string text, bool isWrap)
        {
            // 初期化チェック
            if (initialized == false)
            {
                return false;
            }

            // ロック開始
            System.Threading.Monitor.Enter(lockObject);
            // The lock serialises writers across threads. The file is opened in append mode and
            // closed on every call, so nothing stays open between writes.
            try
            {
                // ファイルを開く
                using (StreamWriter stream = new StreamWriter(logFilePath, true, System.Text.Encoding.UTF8))
                {
                    // セクションを設定
                    string str_out = "";
                    // For example, at section level 2 the text abc with isWrap true is written as
                    // two tabs, then abc, then CR LF.
                    for (int i=0; i < sectionLevel; i++)
                    {
                        str_out += "\t";
                    }
                    str_out += text;

                    // CRLFを付加するか？
                    if (isWrap == true)
                    {
                        // ログを改行
                        str_out += "\r\n";
                    }

                    // ログを書き込む
                    stream.Write(str_out);
                    
                    // ファイルを閉じる
                    stream.Close();
                }
            }
            finally
            {
                // ロック解放
                System.Threading.Monitor.Exit(lockObject);
            }

            return true;
        }

        // ログファイルに書き込みます。
        public static bool Write(string text)
        {
            // 一行出力するフラグが false で呼び出す
            return Write(text, false);
        }

        // オブジェクトロック用のクラス
        private class Dummy
        {
        }
    }
}
