/*
 * Shows a yellow, bordered label that stands in for a panel control and displays its ControlName
 * as text. It keeps the serialization component passed to Deserialize and, on each later
 * Serialize, adds that component's saved properties to the new component, so the stored settings
 * are written back out. ScaleControl resizes the label by the host panel's scale factor.
 * PropertyChanged is raised only in design mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using Vector.CANalyzer.Panels.Common;

namespace Vector.CANalyzer.Panels
{
    [Designer(typeof(SingleSymbolPanelParentControlDesigner))]
    public class PlaceHolderControl : System.Windows.Forms.Label, IPanelControl, ISerializableControl, INotifyPropertyChanged
    {
        #region IPanelControl implementation

        private IHostPanel mPanel = null;

        public event PropertyChangedEventHandler PropertyChanged;

        private string mControlName = "";
        [ReadOnly(true)]
        public string ControlName
        {
            get
            {
                return mControlName;
            }

            set
            {
                mControlName = value;
                // Assigning the name also sets the label's Text, so the placeholder always shows
                // which control it stands for.
                Text = value;
            }
        }

        private bool mIsVisibleByLoad = true;

        /// <summary>
        /// Does nothing, so the panel is known only through the Panel setter.
        /// </summary>
        public void Initialize(IHostPanel panel)
        {
        }

        public void Deinitialize(IHostPanel panel)
        {
        }

        public List<string> SupportedProperties
        {
            get
            {
                // A new empty list is built on each read, so anything added to it is lost.
                return new List<string>();
            }
        }

        public IHostPanel Panel
        {
            get
            {
                return mPanel;
            }

            set
            {
                mPanel = value;
            }
        }

        public bool IsVisibleByLoad
        {
            get
            {
                return mIsVisibleByLoad;
            }

            set
            {
                mIsVisibleByLoad = value;
            }
        }

        public virtual bool IsHeightScalable
        {
            get
            {
                //set this to false when the height of the control shall not be scaled
                return true;
            }
        }

        public virtual void ScaleControl()
        {
            // Without a host panel the size stays as it is. Example: Width 100 with
            // ScaleFactor.Width 1.25 gives 125; Math.Round rounds midpoints to even by default, so
            // 2.5 becomes 2.
            if (Panel != null)
            {
                Width = (int)Math.Round(Width * Panel.ScaleFactor.Width);
                Height = (int)Math.Round(Height * Panel.ScaleFactor.Height);
            }
        }

        #endregion

        #region IFrameworkProtocolComponent implementation

        public void NotifyPropertyChanged(string propertyName)
        {
            // The event fires only in the designer and only when something has subscribed; at run
            // time the call does nothing.
            if (DesignMode && PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region ISerializableControl

        private SerializationComponent mSerializationComponent = null;

        /// <summary>
        /// If Deserialize was never called, no properties are added, but true is still returned.
        /// </summary>
        public bool Serialize(SerializationComponent serializationComponent)
        {
            // Push serialization properties to the serializer
            if (mSerializationComponent != null)
            {
                SerializationProperties savedProperties = mSerializationComponent.Properties;
                SerializationProperties newProperties = serializationComponent.Properties;

                // Each saved property is added to the target's collection in the order it was
                // stored.
                foreach (SerializationProperty property in savedProperties)
                {
                    newProperties.Add(property);
                }
            }

            return true;
        }

        public bool Deserialize(SerializationComponent serializationComponent)
        {
            // Only the reference is kept; Serialize reads its Properties later.
            mSerializationComponent = serializationComponent;
            return true;
        }
        #endregion
        #region Serialization

        #region helper classes

        /// <summary>
        /// Name/value pair that cannot change after construction; both default to empty strings.
        /// </summary>
        internal class ObjectAttribute
        {
            private string mName = "";
            private string mValue = "";

            public ObjectAttribute(string name, string value)
            {
                mName = name;
                mValue = value;
            }

            public string Name
            {
                get { return mName; }
            }

            public string Value
            {
                get { return mValue; }
            }
        }
        #endregion

        /// <summary>
        /// The 5 is only the list's starting capacity, not a limit.
        /// </summary>
        private List<ObjectAttribute> mObjectAttributes = new List<ObjectAttribute>(5);

        internal List<ObjectAttribute> ObjectAttributes
        {
            get { return mObjectAttributes; }
            set { mObjectAttributes = value; }
        }
        #endregion

        public PlaceHolderControl()
        {
            InitializeComponent();

            // These settings give the placeholder its look: text at the top left, yellow
            // background and a single-line border.
            TextAlign = ContentAlignment.TopLeft;

            BackColor = Color.Yellow;
            BorderStyle = BorderStyle.FixedSingle;
        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            // 
            // PlaceHolderControl
            // 
            this.components = new System.ComponentModel.Container();
        }

        #region INPCWDisplayControl implementation

        /// <summary>
        /// Plain auto-property; setting it raises no PropertyChanged.
        /// </summary>
        public ControlViewModel ControlViewModel { get; set; }

        #endregion
    }
}
