/*
 * Buffers print ticket XML in memory and, on each Flush, parses everything written so far into the
 * KxPrintTicket given at construction.
 */
using System;
using System.IO;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    /// <summary>PrintTicket書き込みストリーム</summary>
    internal class KxPTWriteStream : MemoryStream
    {
        /// <summary>書き込み先のPrintTicket</summary>
        private KxPrintTicket _PrintTicket;

        /// <summary>書き込み先のPrintTicketを指定してインスタンスを初期化する</summary>
        /// <param name="pt">書き込み先のPrintTicket</param>
        public KxPTWriteStream(KxPrintTicket pt)
        {
            _PrintTicket = pt;
        }

        /// <summary>書き込んだ内容をPrintTicketに読み込む</summary>
        public override void Flush()
        {
            base.Flush();
            try
            {
                // ToArray copies the whole buffer regardless of Position, so every Flush reparses
                // the full content from its start; an exception from LoadFromPT is caught and
                // discarded, and Flush returns normally.
                using (MemoryStream ms = new MemoryStream(ToArray()))
                {
                    _PrintTicket.LoadFromPT(ms);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
