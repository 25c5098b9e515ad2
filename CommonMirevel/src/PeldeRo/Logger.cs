using System;
using System.IO;

namespace PeldeRo
{
    // nasty Singleton implementation
    //*************************************************************
    //
    // Logger class
    //
    //*************************************************************
    class Logger
    {
        // fields
        private static string m_logFileName;


        // constructors
        private Logger() { }


        // properties
        public static string LogFileName
        {
            // Set this before the first Log call, since every Log opens the file by this name.
            set
            {
                m_logFileName = value;
            }
        }


        // methods
        public static void Log(string text)
        {
            // every call will open and close the file for immediate availabilty
            using(StreamWriter sw = new StreamWriter(m_logFileName, true))
            {
                sw.WriteLine(text);
            }
        }

        /// <summary>
        /// Writes each byte as two-digit lowercase hex, so { 10, 255 } gives "0x0a 0xff " with a
        /// trailing space. An empty array logs an empty line.
        /// </summary>
        public static void Log(byte[] bytes)
        {
            string line = "";

            foreach(byte b in bytes)
                line += String.Format("0x{0:x2} ", b);

            Log(line);
        }
    }
}
