/*
 * Shows a progress message and a numeric value through the TextField and ProgressIndicator
 * outlets. Each setter writes its outlet and then calls Layout on it.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;
using System.Diagnostics.CodeAnalysis;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("ProgressionViewController")]
    public partial class ProgressionViewController : NSViewController
    {
        #region Properties

        public string Message
        {
            get
            {
                return TextField.StringValue;
            }
            set
            {
                TextField.StringValue = value;
                TextField.Layout();
            }
        }

        public double Value
        {
            get
            {
                return ProgressIndicator.DoubleValue;
            }
            set
            {
                ProgressIndicator.DoubleValue = value;
                ProgressIndicator.Layout();
            }
        }

        #endregion Properties

        #region Constructors

        public ProgressionViewController(IntPtr handle) : base(handle)
        {
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Sets the message before the value; both go through the properties, so each outlet is
        /// laid out again after it changes.
        /// </summary>
        public void Update(double progression, string message)
        {
            Message = message;
            Value = progression;
        }

        #endregion Public Methods
    }
}
