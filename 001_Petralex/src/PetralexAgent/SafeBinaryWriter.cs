/*
 * This BinaryWriter flushes the underlying stream when disposed and does not call the base
 * Dispose, so the stream stays open for its owner.
 */
using System.Windows.Forms;
using NAudio.Wave;
using System.IO;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace PetralexAgent
{ 
       public class SafeBinaryWriter : BinaryWriter
        {
            public SafeBinaryWriter(Stream stream)
                : base(stream)
            {
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    base.BaseStream.Flush();


                }
            }    
        }

 
}
