/*
 * Serial port that stops the garbage collector from finalizing its underlying stream while the
 * port is open, and restores finalization on disposal. Open and Dispose hide the base methods with
 * new rather than overriding them. The suppression in Open therefore applies only when it is
 * called through a SafeSerial reference.
 */
using System;
using System.IO.Ports;
using System.ComponentModel;

namespace umsr_port
{
    public class SafeSerial : SerialPort
    {
        public SafeSerial()
            : base()
        {        }
        public SafeSerial(IContainer iC)
            : base(iC)
        { }
        public SafeSerial(String portName)
            : base(portName)
        { }
        public SafeSerial(String portName, int baudRate)
            : base(portName, baudRate)
        {
        }

        public SafeSerial(string portName, int baudRate, Parity parity )
            : base(portName, baudRate, parity)
        {

        }
        public SafeSerial(string portName, int baudRate, Parity parity, int dataBits)
            : base(portName, baudRate, parity, dataBits)
        {

        }
        public SafeSerial(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {

        }
        public new void Open()
        {
            try
            {
                base.Open();
                // BaseStream exists only after a successful open. A failed Open rethrows before
                // reaching this line.
                GC.SuppressFinalize(this.BaseStream);
            }
            catch 
            {
                throw;
            }
        } 
        new public void Dispose()
        {
            this.Dispose(true);
        }
        /// <summary>
        /// When disposing, the whole owning container is disposed, not just this port. If the port
        /// was never opened, BaseStream throws and the empty catch absorbs it. Errors from the base
        /// disposal are absorbed too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing &&
                (this.Container != null)
                )
            {
                this.Container.Dispose();
            }

            try
            {
                GC.ReRegisterForFinalize(this.BaseStream);
            }
            catch
            { }

            try
            {
                base.Dispose(disposing);
            }
            catch
            { }

        }
    }
}
