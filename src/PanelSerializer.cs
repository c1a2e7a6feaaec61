using Vector.CANalyzer.Panels.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Reflection;

namespace Vector.CANalyzer.Panels
{
	/// <summary>
	/// This class generates a new xml document which contains the serialized properties of the demanded object 
	/// and uses a BinaryFormatter for the serialization of object classes if its not serializable in another way.
	/// </summary>
	public class PanelSerializer
	{
		private string m_FilePath = "";
		private IPanel m_Panel;																// The panel for serialization
		private XmlDocument m_Document;														// The xml document
		private List<SerializationError> m_PanelSerializationErrors;						// The serialization errors of panel serialization
        /// <summary>
        /// Null means components are created with Activator instead of a designer host.
        /// </summary>
        private System.ComponentModel.Design.Serialization.IDesignerLoaderHost m_IDesignerLoaderHost = null;

		/// <summary>
		/// Set per parsed object in ParseObjectNode and read by SetSizeAndLocation, so it has to be
		/// set before that call.
		/// </summary>
		private SizeF mScaleFactor;        ///< scale factor for serializing the panel


		/// <summary>
		/// Constructor with panel as parameter.
		/// </summary>
		/// <param name="panel">Panel to serialize</param>
		private PanelSerializer(IPanel panel, string filePath)
		{
			// The capacity is only an initial size; the list grows as errors are added.
			m_PanelSerializationErrors = new List<SerializationError>(5);
			m_Panel = panel;
			m_FilePath = filePath;
			m_Document = new XmlDocument();
		}



        /// <summary>
        /// Serializes an IPanel into the description file using a xml format.
        /// </summary>
        /// <param name="panel">The panel that should be serialized.</param>
        /// <param name="filePath">Complete path the xml file.</param>
        /// <param name="errors">If errors occur this list is filled with such.</param>
        /// <returns>Returns it the serialization succeded or not.</returns>
        public static bool Serialize(IPanel panel, string filePath, ref IList<GeneralError> errors)
        {
            PanelSerializer panelSerializer = new PanelSerializer(panel, filePath);
            return panelSerializer.Serialize(ref errors);
        }


        /// <summary>
        /// Deserializes a IPanel from the description file using a xml format.
        /// </summary>
        /// <param name="filePath">The panel description file name.</param>
        /// <param name="errors">If errors occur this list is filled with GeneralErrors.</param>
        /// <returns>The deserialized panel. It this fails it is null.</returns>
        public static IPanel Deserialize(string filePath, ref IList<GeneralError> errors)
        {
			// These lists are filled only in reference mode and are discarded here.
			List<string> refFiles = new List<string>(1);	// Not needed for this case
			List<string> refPanels = new List<string>(1);	// Not needed for this case
			PanelSerializer panelSerializer = new PanelSerializer(filePath);
			return panelSerializer.RuntimeParser(ref errors, false, ref refFiles, ref refPanels);
		}

		/// <summary>
		/// Gets all referenced files
		/// </summary>
        /// <param name="filePath">File path of the panel</param>
        /// <param name="errors">If errors occur this list is filled with GeneralErrors.</param>
        /// <param name="refFiles">output parameter: a list of referenced files</param>
        /// <param name="refPanels">output parameter: a list of referenced panels files</param>
		public static IPanel GetReferencedFiles(string filePath, ref IList<GeneralError> errors, ref List<string> refFiles, ref List<string> refPanels)
		{
			PanelSerializer panelSerializer = new PanelSerializer(filePath);
			return panelSerializer.RuntimeParser(ref errors, true, ref refFiles, ref refPanels);
		}

		/// <summary>
		/// Gets all referenced panel files
		/// </summary>
		/// <param name="filePath">File path of the panel</param>
		/// <param name="errors">If errors occur this list is filled with GeneralErrors.</param>
		/// <param name="refPanels">output parameter: a list of referenced panels files</param>
		public static void GetReferencedPanelFiles(string filePath, ref IList<GeneralError> errors, ref List<string> refPanels)
		{
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(filePath);

				// This matches a Property named PanelList at any depth of the document.
				XmlNodeList lst = document.SelectNodes("//Property[@Name='PanelList']");	// Get the panel list node
				foreach (XmlNode node in lst)
				{																			// There should be only one node
					// The result is not checked, and any exception in parsing is swallowed below,
					// leaving whatever was added so far.
					GetAllReferencedPanelsFromString(node.InnerText, ref refPanels);		// Get all panel paths which are set in older versions of panel (without information where the .dll file is located)
				}
			}
			catch (Exception)
			{
			}		
		}



        /// <summary>
        /// Deserializes a IPanel from the description file using xml format.
        /// </summary>
        /// <param name="filePath">the panel description file name</param>
        /// <param name="iDesignerLoaderHost">Designer host</param>
        /// <param name="errors">If errors occur this list is filled with GeneralErrors.</param>
        /// <returns>The deserialized panel. It this fails it is null.</returns>
        public static IPanel Deserialize(string filePath, System.ComponentModel.Design.Serialization.IDesignerLoaderHost iDesignerLoaderHost, ref IList<GeneralError> errors)
        {
			PanelSerializer panelSerializer = new PanelSerializer(filePath);
			return panelSerializer.DesignerParser(iDesignerLoaderHost, ref errors);
        }



		/// <summary>
		/// Checks if a type conversion to target type and reverse is supported by converter.
		/// </summary>
		/// <param name="converter">The type converter.</param>
		/// <param name="targetType">The target type.</param>
		/// <returns>True if conversion is supported in both ways, false otherwise.</returns>
		private static bool IsConversionSupported(TypeConverter converter, Type targetType)
		{
			// Both directions are required, because the value has to be written as text and read
			// back from it.
			return converter.CanConvertFrom(targetType) && converter.CanConvertTo(targetType);
		}

		#region Serialization
		/// <summary>
		/// Serializes the panel and all subcomponents.
		/// </summary>
		/// <param name="errors">A list of GeneralErrors that was filled if any errors ocurred during 
		/// serialization process.</param>
		/// <returns>True if panel was serialized properly.</returns>
		private bool Serialize(ref IList<GeneralError> errors)
		{
			bool serializeProperly = true;
			try
			{
				// The root carries the serializer's own type name. The shown reader checks only
				// the element name.
				XmlNode rootNode = CreateNode("Panel", "Type", this.GetType().AssemblyQualifiedName);
				if (rootNode == null)
				{
					AddSerializationGeneralError(Severity.SevSevere, GlobalStringResources.SerializeErrorCreateXmlPanelRootNodeFailed);
					serializeProperly = false;
				}
				else
				{
					m_Document.AppendChild(rootNode);

					if (m_Panel != null)
					{
						XmlNode objectNode = CreatePanelObjectNode(m_Panel);
						if (null != objectNode)
						{
							m_Document.DocumentElement.AppendChild(objectNode);
						}
					}

					// With a null encoding, XmlTextWriter writes UTF-8.
					XmlTextWriter xmlWriter = new XmlTextWriter(m_FilePath, null);
					xmlWriter.Formatting = Formatting.Indented;
					m_Document.Save(xmlWriter);
					xmlWriter.Close();
				}
			}
			catch (Exception e)
			{
				AddSerializationGeneralError(Severity.SevSevere, e.Message);
				serializeProperly = false;
			}

			// Errors are appended even when saving succeeds, and the caller's list must not be
			// null.
			foreach (SerializationError error in m_PanelSerializationErrors)
			{
				errors.Add(error);
			}
			return serializeProperly;
		}

		/// <summary>
		/// Creates an Xml Node with the panels properties.
		/// </summary>
		/// <param name="panel">The panel the node should be created for.</param>
        /// <returns>The node or null if failed.</returns>
		private XmlNode CreatePanelObjectNode(IPanel panel)
		{
			if (panel == null)
			{
				return null;
			}
			ISerializableControl serializablePanel = panel as ISerializableControl;
			XmlNode objectNode = null;

			if (serializablePanel != null)
			{
				objectNode = CreateObjectNode(serializablePanel);
			}
			return objectNode;
		}

		/// <summary>
		/// Creates an Xml Node with the components of control and its childnodes.
		/// </summary>
		/// <param name="serializableControl">The control the node should be created for.</param>
		/// <returns>The node or null if failed.</returns>
		private XmlNode CreateObjectNode(ISerializableControl serializableControl)
		{
			if (serializableControl == null)
			{
				return null;
			}

			XmlNode objectNode = null;

			Control control = null;
			string controlName = "";
			string displayName = "";
			try
			{
				control = serializableControl as Control;
				if (control != null)
				{
					// Get CAN control name
					controlName = control.Name;
					displayName = controlName;
			
					IPanel panel = serializableControl as IPanel;
					if (panel != null)					// Panel are for sure not IPanelControl
					{
						// A panel that is not an IHostPanel throws here. The catch below records
						// the error and drops the node.
						displayName = ((IHostPanel)panel).PanelName;
					}
					else
					{
						IPanelControl panelControl = serializableControl as IPanelControl;
                        if (panelControl != null)			// CAN controls are always IPanelControl
						{
							displayName = panelControl.ControlName;
						}
					}
								

					// Place holders are checked first so that their saved attributes, not their
					// own type, are written.
					PlaceHolderControl placeHolderControl = control as PlaceHolderControl;
					if (null != placeHolderControl)
					{
						objectNode = CreatePlaceHolderNode("Object", placeHolderControl);
					}
					else
					{
						objectNode = CreateNode("Object", "Type", control.GetType().AssemblyQualifiedName);
					}
					
					if (objectNode != null)
					{
						// Create an attribute for the name of the control.
						if (placeHolderControl == null)			// For PlaceHolderController all parameter are already in the node
						{
							AppendAttribute(objectNode, "Name", controlName);
						}
						
						if (control.Controls.Count > 0)
						{
							AppendAttribute(objectNode, "Children", "Controls");
							// Iterate through the controls and generate a new objectnode with childrennodes for every
							// child control.
							foreach(Control childControl in control.Controls)
							{
								ISerializableControl childSerializableControl = childControl as ISerializableControl;
								// Only do this for controls inheriting from ISerializableControl and components attached to the host.
								if (childSerializableControl != null && childControl.Site != null)
								{
									// Do not serialize CANLib controls that are not derived from CANLib.CANControl (e.g. MenuStrip)
                                    if (childSerializableControl is IPanelControl)
									{
										XmlNode childrenNode = CreateObjectNode(childSerializableControl);
										if (childrenNode != null)
										{
											objectNode.AppendChild(childrenNode);
										}
									}
								}	
							}
						}

						// Display name is saved separate
						if (placeHolderControl == null)			// For PlaceHolderController all parameter are already in the node
						{
							AppendAttribute(objectNode, "ControlName", displayName);
						}
						
						// When property serialization fails, the whole node, children included, is
						// dropped from the file.
						if (SerializeProperties(objectNode, serializableControl, displayName) == false)
						{
							AddSerializationControlError(Severity.SevSevere, control, displayName, GlobalStringResources.SerializeErrorComponent);
							objectNode = null;
						}
					}
				} // (control != null)
			}
			catch (Exception e)
			{
				AddSerializationControlError(Severity.SevSevere, control, displayName, e.Message);
				objectNode = null;
			}
			return objectNode;
		}

		/// <summary>
		/// Create the xml nodes with the properties from the control
		/// </summary>
		/// <param name="parentNode">The parent node of every property node.</param>
		/// <param name="serializableControl">The control with the properties.</param>
		/// <param name="controlName">The name of the control.</param>
		/// <returns>True if successful.</returns>
		private bool SerializeProperties(XmlNode parentNode, ISerializableControl serializableControl, string controlName)
		{
			if (serializableControl == null)
			{
				return false;
			}

			SerializationComponent serializationComponent = null;

			Control control = null;
            try
            {
                serializationComponent = new SerializationComponent(serializableControl.GetType().Assembly.GetName().Version);
                control = serializableControl as Control;
                if (control != null)
                {
                    serializationComponent.Properties.Add(new SerializationProperty("Name", control.Name));
					// Sizes and locations are stored unscaled by dividing by the panel's scale
					// factor. For example, a width of 150 at factor 1.5 is stored as 100. Reading
					// multiplies it back.
					SizeF scaleFactor = (m_Panel != null) ? ((IHostPanel)m_Panel).ScaleFactor : new SizeF(1,1);	// scale factor for serializing the panel (If created as a new panel the factor is (0/0)

					int height = control.Height;
					int width = control.Width;
					IPanelControl canControl = control as IPanelControl;
					// Height is unscaled only for height-scalable panel controls and for panels.
					// Other controls keep their current height in the file.
					if ((canControl != null && canControl.IsHeightScalable) || 
						control is IPanel)												// Unscaled size shall be saved
					{
						height = (int)Math.Round(control.Height / scaleFactor.Height);
					}
					// Width is unscaled for every IPanelControl and for panels, whatever
					// IsHeightScalable says.
					if (canControl != null || 
						control is IPanel)												// Unscaled size shall be saved
					{
						width = (int)Math.Round(control.Width / scaleFactor.Width);
					}
					// "width, height" is split on ',' by SetSizeAndLocation. int.Parse accepts the
					// space after the comma.
					serializationComponent.Properties.Add(new SerializationProperty("Size", string.Format("{0}, {1}", width, height)));
					if (control is IPanel == false)	// A panel has no location but only a size.
					{
						// Location is always divided by the factor. For example, X = 50 at factor
						// 1.25 is stored as 40.
						serializationComponent.Properties.Add(new SerializationProperty("Location", string.Format("{0}, {1}", (int)Math.Round(control.Location.X / scaleFactor.Width), (int)Math.Round(control.Location.Y / scaleFactor.Height))));
					}
                }

                // Get serializable properties of CANPanel
                if (!serializableControl.Serialize(serializationComponent))
                {
                    return false;
                }

                foreach (SerializationProperty property in serializationComponent.Properties)
                {
                    // For every serialzation property create an Xml Node.
                    if (property.InstanceDescriptor != null)
                    {
                        XmlNode propNode = CreatePropertyNode(property.Name, "");
                        if (null != propNode)
                        {
                            // The MemberInfo is stored as Base64 of its BinaryFormatter form, and
                            // ParseInstanceDescriptor reads it back with a restricted binder.
                            byte[] member = GetByteArray(property.InstanceDescriptor.MemberInfo);
                            AppendAttribute(propNode, "Member", Convert.ToBase64String(member));

                            foreach (object arg in property.InstanceDescriptor.Arguments)
                            {
                                XmlNode argNode = CreateNode("Argument", "", "");
                                if (argNode != null)
                                {
                                    // Member is valid so store arguments
                                    TypeConverter converter = TypeDescriptor.GetConverter(arg);
                                    // Arguments without a two-way string converter are not
                                    // written. Reading then finds too few arguments, and the
                                    // descriptor is lost.
                                    if (converter != null && IsConversionSupported(converter, typeof(string)))
                                    {
                                        argNode.InnerText = (string)converter.ConvertTo(null, System.Globalization.CultureInfo.InvariantCulture, arg, typeof(string));
                                        propNode.AppendChild(argNode);
                                    }
                                }
                            }
                            parentNode.AppendChild(propNode);
                        }
                    }
                    else
                    {
                        XmlNode propNode = CreatePropertyNode(property.Name, property.Value);
                        if (propNode != null)
                        {
                            parentNode.AppendChild(propNode);
                        }
                    }
                }
                return true;
            }
			catch (Exception e)
			{
				control = serializableControl as Control;
				if (control != null)
				{
					AddSerializationControlError(Severity.SevSevere, control, controlName, String.Format(GlobalStringResources.SerializeErrorComponentWithName, e.Message));
				}
                else
				{
					AddSerializationControlError(Severity.SevSevere, control, controlName, String.Format(GlobalStringResources.SerializeErrorComponentWithName, e.Message));
				}
                return false;
            }
        }

		/// <summary>
		/// Creates an xml node within the specified properties.
		/// </summary>
		/// <param name="name">The element name</param>
		/// <param name="value">The element value</param>
		/// <returns>The new initialized xml node</returns>
		private XmlNode CreatePropertyNode(string name, string value)
		{
			// An empty value is written as an empty element, while a null value or an empty name
			// writes nothing.
			if(name == null || value == null || name == String.Empty)
				return null;
			
			XmlNode node = CreateNode("Property", "Name", name);
			if (node != null)
			{
				node.InnerText = value;
			}
			return node;
		}

		/// <summary>
		/// Appends an attribute to a specified xml node.
		/// </summary>
		/// <param name="node">The xml node.</param>
		/// <param name="attrName">The attribute name.</param>
		/// <param name="attrValue">The attribute value.</param>
		private void AppendAttribute(XmlNode node, string attrName, string attrValue)
		{
			// An empty attribute name is skipped rather than creating an invalid attribute.
			if (node == null || attrName == "")
			{
				return;
			}
			
			XmlAttribute attr = m_Document.CreateAttribute(attrName);
			attr.Value = attrValue;
			node.Attributes.Append(attr);
		}

		/// <summary>
		/// Creates and initializes an xml node.
		/// </summary>
		/// <param name="nodeTag">The tag for the new node.</param>
		/// <param name="attrName">The attribute name.</param>
		/// <param name="attrValue">The attribute value.</param>
		/// <returns>An initialized xml node.</returns>
		private XmlNode CreateNode(string nodeTag, string attrName, string attrValue)
		{
			XmlNode node = null;
			if (nodeTag != "")
			{
				node = m_Document.CreateElement(nodeTag);
				if (attrName != "")
				{
                    AppendAttribute(node, attrName, attrValue);
				}
			}
			return node;
		}

		/// <summary>
		/// Creates an Xml Node with parameter for the place holder which reprecents a control which could not be loaded.
		/// </summary>
		/// <param name="nodeTag">Node name</param>
		/// <param name="placeHolderControl">PlaceHolderControl</param>
		/// <returns>The initialized xml node</returns>
		private XmlNode CreatePlaceHolderNode(string nodeTag, PlaceHolderControl placeHolderControl)
		{
			XmlNode node = null;
			if (nodeTag != "")
			{
				node = m_Document.CreateElement(nodeTag);
				List<PlaceHolderControl.ObjectAttribute> attributes = placeHolderControl.ObjectAttributes;
				foreach (PlaceHolderControl.ObjectAttribute attribute in attributes)
				{
					AppendAttribute(node, attribute.Name, attribute.Value);
				}
			}
			return node;
		}		

		/// <summary>
		/// Gets a byte array from an object.
		/// </summary>
		/// <param name="value">The object to convert.</param>
		/// <returns>The corresponding byte array.</returns>
		private byte[] GetByteArray(object value)
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
			binaryFormatter.Serialize(memoryStream, value);
			return memoryStream.ToArray();
		}
		#endregion Serialization




		#region Deserialization

		/// <summary>
		/// Get all referenced panels from a panel string.
		/// </summary>
        /// <param name="panelString">The panel string.</param>
        /// <param name="refPanels">list of panel paths</param>
		/// <returns>true if panel path are available</returns>
		private static bool GetAllReferencedPanelsFromString(string panelString, ref List<string> refPanels)
		{
            bool parsingOK = true;
			int value = 0;
			int serializationVersion = 1;
			int numberOfPanelFileNames = 0;

			// The expected layout is "version;count;file1;file2;...". For example,
			// "1;2;a.pan;b.pan" adds a.pan and b.pan. There must be at least two fields and count
			// file names after them.
			string[] panelFileNames = panelString.Split(';');												// Get the the panels version number and the number of panels
			// Read the version number of PanelSerializer which created this panel list 
			if (!SerializationComponent.Deserialize(panelFileNames[0], ref value))	
			{			
				parsingOK = false;
			}
			else
			{
				serializationVersion = value;
			}
			if (!SerializationComponent.Deserialize(panelFileNames[1], ref value))
			{			
				parsingOK = false;
			}
			else
			{
				numberOfPanelFileNames = value;
			}
			// Only version 1 is accepted. A failed parse of the version also clears parsingOK,
			// although serializationVersion stays 1.
			if (serializationVersion != 1)
			{																															// Until now the version can only be the value 1, see: Last version of productive panel runtime CANPanelRuntime.dll. Other versions cannot be parsed.
				parsingOK = false;
			}

			if (parsingOK)
			{	
				for(int i = 0; i < numberOfPanelFileNames; i++)
				{
					// Names are added in order without removing duplicates. If count exceeds the
					// names present, the index fails after the earlier names have been added.
					refPanels.Add(panelFileNames[i + 2]);								// At next position within refPanels is the filename. It shall be only added if the file (reloaded) can be serialized.
				}
			}
			return parsingOK;
		}



		/// <summary>
		/// Constructor with file name.
		/// </summary>
		/// <param name="filePath">The panel description file name within the path.</param>
		private PanelSerializer(string filePath)
		{
			m_PanelSerializationErrors = new List<SerializationError>(5);
			m_FilePath = filePath;
			m_Document = new XmlDocument();
		}



        /// <summary>
        /// Parses the first 'Panel' node by creating a panel.
        /// </summary>
        /// <param name="iDesignerLoaderHost">Designer host</param>
        /// <param name="errors">If errors occur this list is filled with GeneralErrors.</param>
        /// <returns>The panel or null if no panel can be created.</returns>
        private IPanel DesignerParser(System.ComponentModel.Design.Serialization.IDesignerLoaderHost iDesignerLoaderHost,
                                      ref IList<GeneralError> errors)
        {
            if (iDesignerLoaderHost == null)
            {
                return null;
            }

            m_IDesignerLoaderHost = iDesignerLoaderHost;

			// The designer path never runs in reference mode, so these lists stay empty.
			List<string> refFiles = new List<string>(1);	// Not needed for this case
			List<string> refPanels = new List<string>(1);	// Not needed for this case
			return CommonParser(ref errors, false, ref refFiles, ref refPanels);
        }

		/// <summary>
		/// Parses the first 'Panel' node by creating a panel.
		/// </summary>
		/// <param name="errors">If errors occur this list is filled with GeneralErrors.</param>
		/// <param name="getOnlyReferencedFiles">If true, only all referencedFiles shall be parsed. No panel object is built.</param>
		/// <param name="refFiles">output parameter: a list of referenced files</param>
		/// <param name="refPanels">output parameter: a list of referenced panels files</param>
		/// <returns>The panel or null if no panel can be created.</returns>
		private IPanel RuntimeParser(ref IList<GeneralError> errors, bool getOnlyReferencedFiles, 
									 ref List<string> refFiles, ref List<string> refPanels)
		{
			return CommonParser(ref errors, getOnlyReferencedFiles, ref refFiles, ref refPanels);
		}

		/// <summary>
		/// Common Parser
		/// </summary>
        /// <param name="errors">If errors occur this list is filled with GeneralErrors.</param>
        /// <param name="getOnlyReferencedFiles">If true, only all referencedFiles shall be parsed. No panel object is built.</param>
        /// <param name="refFiles">output parameter: a list of referenced files</param>
        /// <param name="refPanels">output parameter: a list of referenced panels files</param>
		private IPanel CommonParser(ref IList<GeneralError> errors, bool getOnlyReferencedFiles,
									 ref List<string> refFiles, ref List<string> refPanels)
		{
			IPanel panel = null;

			try
			{
				try
				{
                    panel = Deserialize(getOnlyReferencedFiles, ref refFiles, ref refPanels);
				}
				catch (Exception e)
				{
					AddSerializationGeneralError(Severity.SevSevere, e.Message);
					panel = null;
				}
			}
			finally
			{	// Reset since the panel was deserialized completely
				// The panel set IsDeserializing to true in ParseObjectNode. When the parse throws,
				// panel is null here and no reset happens.
				if (panel != null)
				{
					((IHostPanel)panel).IsDeserializing = false;
				}
			}

			// Add errors
			foreach (SerializationError error in m_PanelSerializationErrors)
			{
				errors.Add(error);
			}
			return panel;
		}




		/// <summary>
		/// Takes the m_Document created with a .pan file and parses the panel from it.
		/// </summary>
		/// <param name="getOnlyReferencedFiles">If true, only all referencedFiles shall be parsed. No panel object is built.</param>
		/// <param name="refFiles">output parameter: a list of referenced files</param>
		/// <param name="refPanels">output parameter: a list of referenced panels files</param>
		/// <returns>The parsed panel or null.</returns>
		private IPanel Deserialize(bool getOnlyReferencedFiles, ref List<string> refFiles, ref List<string> refPanels)
		{
			IPanel panel = null;

			if (!OpenPanelFile())
			{
				return null;
			}

			// We may need to know the panel's path so we may resolve references
			// to assemblies and IPanel's/ICAN<Control>'s
			string panelPath = m_FilePath;
			if (!string.IsNullOrEmpty(panelPath))
			{
				panelPath = Path.GetDirectoryName(panelPath);
			}

			// Parse all 'Panel' nodes
			foreach(XmlNode node in m_Document.DocumentElement.ChildNodes)
			{
				// Only direct children of the root are searched. The first Object whose type
				// implements IPanel and parses to an IPanel wins, and later ones are ignored.
				if(node.Name.Equals("Object"))
				{
					XmlAttribute typeAttr = node.Attributes["Type"];            
					if (typeAttr != null)
					{
                        // This overload returns null for an unknown type instead of throwing, so
                        // such nodes are simply skipped.
                        Type type = Type.GetType(typeAttr.Value);
						if (type != null)
						{
							Type iPanelInterface = type.GetInterface(typeof(IPanel).FullName);
                            if (iPanelInterface != null)
							{
								object controlOrPanel = ParseObjectNode(node, null, getOnlyReferencedFiles, panelPath, ref refFiles, ref refPanels);
								panel = controlOrPanel as IPanel;
								if (panel != null)
								{
									break;
								}
							}
						}
					}
				}
			}

			if (panel == null)
			{
				AddSerializationGeneralError(Severity.SevSevere, string.Format(GlobalStringResources.SerializeErrorNoValidNode, m_FilePath, "Object"));
			}
			else
			{	// Signal end of deserialization for derived class
				((IHostPanel)panel).DeserializeIsEnding();
			}
			return panel;
		}

		/// <summary>
		/// Checks if file exists, load xml content and check document element.
		/// </summary>
		/// <returns>True if file access, xml content load and check of document element succeed.</returns>
		private bool OpenPanelFile()
		{
			if (!File.Exists(m_FilePath))
			{
				AddSerializationGeneralError(Severity.SevSevere, string.Format(GlobalStringResources.SerializeErrorFileNotExists, m_FilePath));
				return false;
			}

			// retry loading panel if it fails for any reason (maybe because of multiple access)
			int retry = 0;
			
			while (true)
			{
				try
				{
					// Only IOException is retried, up to 100 times, 10 ms apart (about one second
					// of waiting). Malformed XML throws XmlException, which is not caught here and
					// ends in CommonParser's catch.
					m_Document.Load(m_FilePath);
				}
				catch (IOException e)
				{
					if (retry < 100)
					{
						System.Threading.Thread.Sleep(10);
						retry++;
					}
					else
					{
						AddSerializationGeneralError(Severity.SevSevere, string.Format(GlobalStringResources.SerializeErrorOpen, m_FilePath, e.Message));
						return false;
					}
					continue;
				}
				break;
			}

			if (m_Document.DocumentElement == null)
			{
				AddSerializationGeneralError(Severity.SevSevere, string.Format(GlobalStringResources.SerializeErrorNoRootNode, m_FilePath));
				return false;
			}

			// This must match the "Panel" root element written by Serialize.
			if (m_Document.DocumentElement.Name != "Panel")
			{
				AddSerializationGeneralError(Severity.SevSevere, string.Format(GlobalStringResources.SerializeErrorNoNamedRootNode, m_FilePath, "Panel"));	
				return false;
			}
			return true;
		}

		/// <summary>
		/// If panel or control can't be added the object will be changed by an place holder control which shows the problem.
		/// </summary>
		/// <param name="name">original name</param>
		/// <param name="controlName">the name of the object which should be shown</param>
		/// <param name="errorMessage">the error message</param>
		/// <param name="node">the node which shall be added</param>
		/// <returns>the place holder control</returns>
		private object AddPlaceHolderControl(string name, string controlName, string errorMessage, XmlNode node)
		{
			// The place holder is created through the same path as real components, so in the
			// designer it is created by the host like any other component.
			object controlOrPanel = CreateComponent(typeof(PlaceHolderControl), name, controlName);
			PlaceHolderControl placeHolderControl = controlOrPanel as PlaceHolderControl;
			if (null == placeHolderControl)
			{	// It should not be possible that a place holder control is not a component.
				return null;
			}
			placeHolderControl.ControlName = controlName;
			List<PlaceHolderControl.ObjectAttribute> attributes = placeHolderControl.ObjectAttributes;
			// Every attribute of the node, including Type, Name and ControlName, is kept.
			// CreatePlaceHolderNode writes them back unchanged when the panel is saved.
			foreach (XmlAttribute attribute in node.Attributes)
			{
				PlaceHolderControl.ObjectAttribute attr = new PlaceHolderControl.ObjectAttribute(attribute.Name, attribute.Value);
				attributes.Add(attr);
			} // Updating placeholder control 
			AddSerializationUnknownControlError(Severity.SevSevere, placeHolderControl, controlName, errorMessage);
			return controlOrPanel;
		}

		/// <summary>
		/// Creates the objects from which a xml object node reprecents.
		/// </summary>
        /// <param name="objNode">The xml node.</param>
        /// <param name="panel">host panel</param>
		/// <param name="getOnlyReferencedFiles">If true, only all referencedFiles shall be parsed. No panel object is built.</param>
		/// <param name="panelPath">the panel path</param>
		/// <param name="refFiles">output parameter: a list of referenced files</param>
		/// <param name="refPanels">output parameter: a list of referenced panels files</param>
        /// <returns>An object that is initialized with the node's properties or null.</returns>
		private object ParseObjectNode(XmlNode objNode, IHostPanel panel, bool getOnlyReferencedFiles, string panelPath,
									 ref List<string> refFiles, ref List<string> refPanels)
		{
			if (objNode == null)
			{
				return null;
			}

            bool isPanel = false;
			XmlAttribute typeAttr = objNode.Attributes["Type"];						// Panel or control type							
			XmlAttribute nameAttr = objNode.Attributes["Name"];						// Original name
			XmlAttribute controlNameAttr = objNode.Attributes["ControlName"];		// Display name set within CANalyzer
            string name = "";
            string controlName = "";
			if (nameAttr != null)
			{
				name = nameAttr.Value;
			}
			if (controlNameAttr != null)
			{
				controlName = controlNameAttr.Value;
			}
			else
			{																		// Options to be compatible with older formats
				// Files without ControlName use Name as the display name.
				controlName = name;	
			}
			object controlOrPanel = null;
			string strControlClassType = "";
			bool conversionError = false;
			if (typeAttr == null)
			{
				if (!getOnlyReferencedFiles)
				{
					controlOrPanel = AddPlaceHolderControl(name, controlName, string.Format(GlobalStringResources.SerializeErrorTypeNotDetermined, "Type"), objNode);
				}
				conversionError = true;													// No error since the reason is already declared above	
			}
			else
			{
				strControlClassType = typeAttr.Value;
			}
			Type controlClassType = null;
			if (conversionError == false)												// Compatibility: Still all version until now will be parsed to PlaceHolderControl
			{
				try
				{
					controlClassType = Type.GetType(strControlClassType, true);			// Try to create class type from string description
					if (controlClassType == null)
					{																	// Error message: Bad assembly description

						controlClassType = typeof(PlaceHolderControl);					// Use place holder control

						if (!getOnlyReferencedFiles)
						{
							controlOrPanel = AddPlaceHolderControl(name, controlName, string.Format(GlobalStringResources.SerializeErrorTypeNotLoaded, strControlClassType), objNode);
						}	
						conversionError = true;
					}
				}
				catch (Exception e)
				{
					controlClassType = typeof(PlaceHolderControl);						// Use place holder control

					if (!getOnlyReferencedFiles)
					{
						controlOrPanel = AddPlaceHolderControl(name, controlName, string.Format(GlobalStringResources.SerializeErrorTypeNotLoadedWithMsg, strControlClassType, e.Message), objNode);
					}	
					conversionError = true;
				}

				Type panelInterface = controlClassType.GetInterface(typeof(IPanel).FullName);
				Type controlInterface = controlClassType.GetInterface(typeof(IPanelControl).FullName);
				if (panelInterface == null)
				{	// The class does not seem to be a CAN panel
					// If a place holder already exists from a failed type load, no second one is
					// made here.
					if (controlInterface == null && controlOrPanel == null)
					{
						if (!getOnlyReferencedFiles)
						{
							controlOrPanel = AddPlaceHolderControl(name, controlName, string.Format(GlobalStringResources.SerializeErrorNotValidPanelComponent, strControlClassType), objNode);
						}	
						conversionError = true;
					}
				}
				else
				{
					isPanel = true;														// A mmain panel is the only one which is serializable with IPanel 
					if (controlNameAttr == null)
					{														// Options to be compatible with older formats
						try
						{													// Use filename without extenstion as name
							// A panel without ControlName is named after its file. For example,
							// "Gauges.pan" gives "Gauges".
							controlName = Path.GetFileNameWithoutExtension(m_FilePath);
						}
						catch
						{
						}
					} // if (controlNameAttr == null) 
				} // if (panelInterface == null) 

				// An object is created only when its type loaded and is a panel or panel control.
				// In reference mode nothing is created.
				if (!conversionError && !getOnlyReferencedFiles)
				{
					try	// Create object
					{
						controlOrPanel = CreateComponent(controlClassType, name, controlName);
						if (controlOrPanel == null)
						{													// An error maybe occured because the place holder control could not be created.
							controlOrPanel = AddPlaceHolderControl(name, controlName, string.Format(GlobalStringResources.SerializeErrorComponentNotCreated, strControlClassType), objNode);						
						}
					}
					catch (Exception e)
					{																
						controlOrPanel = AddPlaceHolderControl(name, controlName, string.Format(GlobalStringResources.SerializeErrorComponentNotCreatedWithMsg, strControlClassType, e.Message), objNode);						
					}
				} // if (conversionError == false && getOnlyReferencedFiles == false) 
			} // if (conversionError == false)


			bool isPlaceHolderControl = false;
			// Set host panel
			if (!getOnlyReferencedFiles)
			{
				if (conversionError == true)
				{
					isPlaceHolderControl = true;
				}
				else if (isPanel && panel == null)
				{
					panel = controlOrPanel as IHostPanel;
					if (panel != null) 
					{
						panel.PanelFile = m_FilePath;
						panel.IsDeserializing = true;
					}
				}
				else
				{
					IPanelControl panelControl = controlOrPanel as IPanelControl;
					if (panelControl != null)
					{
						// Controls learn their host panel before their properties are
						// deserialized.
						panelControl.Panel = panel;
					}
				}
			}

			Control control = controlOrPanel as Control;
			// In reference mode control stays null, so this method always returns null there and
			// the results travel in refFiles and refPanels.
			if (control != null || getOnlyReferencedFiles)
			{
				// Deserialize component and all its subobjects
				if (!getOnlyReferencedFiles)
				{
					control.Name = name;
				}
    			
				// The empty Version (0.0) is what a place holder, and any object whose version
				// cannot be read, passes to the SerializationComponent.
				System.Version ver = new System.Version();
				if (!isPlaceHolderControl)
				{
					// Get object version number from class type description, e.g. Vector.CANalyzer.Panels.CANButton, CANPanel, Version=1.1.0.0, Culture=neutral, PublicKeyToken=0197dec88adfaa22
					string[] classTypeElements = strControlClassType.Split(',');
					// The type string must have exactly five comma-separated parts: type,
					// assembly, Version, Culture and PublicKeyToken. Anything else logs a version
					// error and leaves the version at 0.0.
					if (classTypeElements.Length != 5)
					{
						AddSerializationControlError(Severity.SevNormal, control, controlName, GlobalStringResources.SerializeErrorVersion);
					}
					else
					{
						string strVer = classTypeElements[2].Trim(' ');				// Extract the version number information from string, e.g. " Version=1.1.0.0"
						string[] verElement = strVer.Split('=');
						if (verElement.Length != 2)
						{
							AddSerializationControlError(Severity.SevNormal, control, controlName, GlobalStringResources.SerializeErrorVersion);
						}
						else
						{
							try
							{
								ver = new Version(verElement[1]);
							}
							catch
							{
								AddSerializationControlError(Severity.SevNormal, control, controlName, GlobalStringResources.SerializeErrorVersion);
							}
						}
					} // if (classTypeElements.Length != 5)

					// Panel shall be sized corresponding to the scaling factor.
					mScaleFactor = (panel != null) ? panel.ScaleFactor : new SizeF(1,1);		// scale factor for serializing the panel (If created as a new panel the factor is (0/0))
				} // if(!isPlaceHolderControl)
				
				SerializationComponent serializationComponent = new SerializationComponent(ver);
				foreach (XmlNode childNode in objNode.ChildNodes)					// Get all properties and child nodes
				{
                    // Read properties
					if (childNode.Name.Equals("Property"))
					{
						XmlAttribute propNameAttribute = childNode.Attributes["Name"];			// Name attribute was already retrieved above
						XmlAttribute propMemberAttribute = childNode.Attributes["Member"];
						// A Property element without a Name attribute is ignored.
						if (propNameAttribute != null)
						{
							if (propMemberAttribute != null)
							{
								InstanceDescriptor instDesc = ParseInstanceDescriptor(childNode, propMemberAttribute);
								if (instDesc == null)
								{
									AddSerializationControlError(Severity.SevSevere, control, controlName, GlobalStringResources.SerializeErrorInstanceDescriptor);
								}
								else
								{
									serializationComponent.Properties.Add(new SerializationProperty(propNameAttribute.Value, instDesc));
								}
							}
							else
							{
								string propertyValue = "";
								// The value is the first Text child. An empty element gives "",
								// and a CDATA section is not of type Text and is not read.
								foreach (XmlNode element in childNode.ChildNodes)
								{
									// Expect just these values in the childnode
									if (element.NodeType == XmlNodeType.Text)
									{
										propertyValue = element.Value;
										break;
									}
								}
								serializationComponent.Properties.Add(new SerializationProperty(propNameAttribute.Value, propertyValue));
							}
						}
					}
						// Read controls within group box
					else if (childNode.Name.Equals("Object"))
					{
						// Child objects are parsed with the same host panel and mode. A child that
						// is not a Control is dropped.
						object childControlOrPanel = ParseObjectNode(childNode, panel, getOnlyReferencedFiles, panelPath, ref refFiles, ref refPanels);
						if ((childControlOrPanel != null) && (childControlOrPanel is Control))
						{													// Controls and underlying Panels are both Control
							Control childControl = childControlOrPanel as Control;
							if (isPlaceHolderControl)
							{
								// Reading BackColor returns the inherited color when none is set
								// on the child. Writing it back stores that color on the child
								// itself before it goes under a place holder.
								childControl.BackColor = childControl.BackColor;			
							}												
							// Both the new child and the current last child are made visible only
							// for the duration of the Add. Each one's own Visible value is put
							// back right after, so the state read from the file survives the
							// insertion.
							bool oldVisibilty = childControl.Visible;			// In CAN Panels sometimes the controls have invisible.
							childControl.Visible = true;						// Do not serialize it as invisible!
							bool lastChildControlOrPanelVisibility = true;		// Save last visibility if exists
							Control lastChildControlOrPanel = null;
							if (control.Controls.Count > 0)
							{
								lastChildControlOrPanel = control.Controls[control.Controls.Count - 1];
								lastChildControlOrPanelVisibility = lastChildControlOrPanel.Visible;
								lastChildControlOrPanel.Visible = true;			// Do not serialize it as invisible!
							}
							control.Controls.Add(childControl);					// Add control to other controls
							childControl.Visible = oldVisibilty;					// Reset visibility state
							if (lastChildControlOrPanel != null)
							{
								lastChildControlOrPanel.Visible = lastChildControlOrPanelVisibility;
							}
						}
					}
				} // foreach (XmlNode childNode in objNode.ChildNodes)

				if (!getOnlyReferencedFiles)
				{
					// The order is size and location first, then ScaleControl, then the control's
					// own Deserialize. The component also still holds Name, Size and Location for
					// that call.
					SetSizeAndLocation(serializationComponent, control, isPanel);

					IPanelControl canControl = control as IPanelControl;
					if (canControl != null)									
					{	// Scale control after location and size are already set but before serializing properties
						canControl.ScaleControl();
					}

					ISerializableControl serializableControl = control as ISerializableControl;
					if (serializableControl != null)
					{
						try
						{
							if (!serializableControl.Deserialize(serializationComponent))
							{
								AddSerializationControlError(Severity.SevSevere, control, controlName, GlobalStringResources.SerializeErrorComponentDeserialize);
							}
						}
						catch (Exception e)
						{
							AddSerializationControlError(Severity.SevSevere, control, controlName, string.Format(GlobalStringResources.SerializeErrorComponentDeserializeWithName, e.Message));
						}
					}
				}
				else														// Not a component and only referecened files are requested
				{	// Retrieving referenced files is only for future file handling. Please implement a static GetReferencedFiles to your control if files are referenced. 
					// The lists are passed as references, so whatever the static
					// GetReferencedFiles adds is visible to the caller. The method has to accept
					// these four arguments in this order.
					object[] args = new object[] { serializationComponent, panelPath, refFiles, refPanels }; 
					try
					{
						// The lookup runs first so that types without GetReferencedFiles are
						// skipped silently. FlattenHierarchy also finds a static method declared
						// on a base class.
						MemberInfo[] members = controlClassType.FindMembers(MemberTypes.Method, 
							BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, 
							Type.FilterName, "GetReferencedFiles");
						if (members.Length > 0)
						{
							controlClassType.InvokeMember("GetReferencedFiles", 
								BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod, 
								null, null, args);
						}						
					}
					catch (Exception)
					{	// If not found no files are added, normally.
						// In reference mode control is null, so this error carries no control,
						// only the name.
						AddSerializationControlError(Severity.SevSevere, control, controlName, GlobalStringResources.SerializeErrorGetReferencedFiles);
					}
				} // if (!getOnlyReferencedFiles) 
			} // if (control != null || getOnlyReferencedFiles) 
			return control;
		}

        /// <summary>
        /// Create a desired type and sets the display name.
        /// </summary>
        /// <param name="type">Type to be created.</param>
        /// <param name="controlName">Original name.</param>
        /// <param name="displayName">Name for display set in CANalyzer.</param>
        /// <returns>New instance with the desired type.</returns>
        private IComponent CreateComponent(Type type, string controlName, string displayName)
        {
            object component = null;
            // Components created by the designer host are given a Site. The writer saves only
            // child controls whose Site is set.
            if(m_IDesignerLoaderHost != null)
            {   // Document exists (Used within CANalyzer)
                try
                {
                    component = m_IDesignerLoaderHost.CreateComponent(type, controlName);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {   // Document does not exists (It may be used within a few test programs)
                try
                {
                    // Without a host, the type needs a public parameterless constructor.
                    component = Activator.CreateInstance(type);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            // Set controlName
            if (component != null && component is IComponent)
            {
				IPanel panel = component as IPanel;
				if (panel != null)			// Panel are for sure not IPanelControl
				{
					((IHostPanel)panel).PanelName = displayName;
				}
                else
				{
					IPanelControl iControl = component as IPanelControl;
					if (iControl != null)	// It must be a control or a panel
					{
						iControl.ControlName = displayName;
					}
                }

				return component as IComponent;
            }
			return null;
		}

        /// <summary>
        /// Searches for serialization properties 'Size' and 'Location'
        /// and sets control size and location according to serialized values.
        /// </summary>
        /// <param name="serializationComponent">Component which properties are to be checked for 'Size' and 'Location' properties.</param>
        /// <param name="control">Control which size and location is to be set.</param>
        /// <param name="isPanel">If true no unscaled 'Location' is set (Only size and anchor setting).</param>
		private void SetSizeAndLocation(SerializationComponent serializationComponent, Control control, bool isPanel)
		{
			// Get size attribute and extract width and height
			SerializationProperty property = serializationComponent.Properties["Size"];
			if (property != null)
			{
				string[] sizeStrings = property.Value.Split(',');
				if (sizeStrings.Length == 2)
				{
					int width = 0;
					int height = 0;
					try
					{
						// A value that does not parse leaves the control's size as created, with
						// no error recorded.
						width = int.Parse(sizeStrings[0]);
						height = int.Parse(sizeStrings[1]);
						if (isPanel)
						{
							// Only a panel's size is multiplied back by the factor. For example, a
							// stored 100 at factor 1.5 becomes 150. Other controls get the stored
							// size unchanged, before ScaleControl runs.
							control.Size = new Size((int)Math.Round(width * mScaleFactor.Width), (int)Math.Round(height * mScaleFactor.Height));
						}
						else
						{
							control.Size = new Size(width, height);
						}
					}
					catch
					{
					}
				}
			}

			// Get location attribute and extract x and y coordinate
			if (!isPanel)
			{
				property = serializationComponent.Properties["Location"];
				if (property != null)
				{
					string[] locationStrings = property.Value.Split(',');
					if (locationStrings.Length == 2)
					{
						int pointX = 0;
						int pointY = 0;
						try
						{
							pointX = int.Parse(locationStrings[0]);
							pointY = int.Parse(locationStrings[1]);
							// The location is multiplied back by the factor. For example, a stored
							// 40 at factor 1.25 becomes 50.
							control.Location = new Point((int)Math.Round(pointX * mScaleFactor.Width), (int)Math.Round(pointY * mScaleFactor.Height));
						}
						catch
						{
						}
					}
				}
			}
		}

        /// <summary>
        /// Deserializes the content of a Property xml node.
        /// </summary>
        /// <param name="propNode">Property node</param>
        /// <param name="type">Type of attribute</param>
        /// <param name="converter">Attribute converter</param>
        /// <param name="control">Control object</param>
        /// <param name="propName">Property name</param>
        /// <returns>The property's value</returns>
		private object ReadPropertyValue(XmlNode propNode, Type type, TypeConverter converter, object control, string propName)
		{
			object deserializedValue = null;
			if (propNode == null || type == null || converter == null)
			{
				return deserializedValue;
			}
			// Currently there should only be '#text' childs present
			foreach (XmlNode element in propNode.ChildNodes)
			{
				// first you try the standard Convert
				if (IsConversionSupported(converter, typeof(string)))
				{
					// This reads with the invariant culture, which pairs with the invariant
					// culture used for ConvertTo when arguments are written.
					deserializedValue = converter.ConvertFromInvariantString(element.InnerText);
					break;
				}
				else if (IsConversionSupported(converter, typeof(byte[])))
				{
					byte[] data = Convert.FromBase64String(element.InnerText);
					deserializedValue = converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, data);
					break;
				}
				else if (type.IsSerializable)
				{
					byte[] data = Convert.FromBase64String(element.InnerText);
					deserializedValue = DeserializeMemoryStream(data, type);
					break;
				}
				else
				{
					throw new Exception(string.Format(
						"Unexpected element type '{0}'", element.Name));
				}
			}
			return deserializedValue;
		}

		/// <summary>
		/// Creates an InstanceDescriptor from serialized data.
		/// </summary>
		/// <param name="instanceNode">The xml node.</param>
		/// <param name="memberAttribute">The member attribute of node.</param>
		/// <returns>The deserialized instance descriptor.</returns>
		private InstanceDescriptor ParseInstanceDescriptor(XmlNode instanceNode, XmlAttribute memberAttribute)
		{
			string instanceString = memberAttribute.Value;
			InstanceDescriptor instanceDescriptor = null;
			try
			{
				// Deserialize MemberInfo
				byte[] data = Convert.FromBase64String(instanceString);
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				// The binder admits only the holder and Type entries that BinaryFormatter writes
				// for a MemberInfo. Any other type name in the data throws a
				// SerializationException, and the catch below turns that into a null descriptor.
				binaryFormatter.Binder = new AllowedTypesBinder(typeof(MemberInfo).Assembly.GetType("System.Reflection.MemberInfoSerializationHolder"),
					typeof(MemberInfo).Assembly.GetType("System.UnitySerializationHolder"), typeof(Type), typeof(Type[]));	// Only a serialized MemberInfo may be read
				MemoryStream memoryStream = new MemoryStream(data);
				MemberInfo memberInfo = (MemberInfo)binaryFormatter.Deserialize(memoryStream);
				memoryStream.Close();

				object[] arguments = null;
				// A MemberInfo that is not a constructor or method leaves the descriptor null.
				if (memberInfo is MethodBase)						// only ConstructorInfo or MethodInfo
				{
					ParameterInfo[] paramInfo = ((MethodBase)memberInfo).GetParameters();
					arguments = new object[paramInfo.Length];

					// Deserialize Arguments
					int i = 0;
					foreach (XmlNode argNode in instanceNode.ChildNodes)
					{
						if (argNode.Name.Equals("Argument"))
						{
							// More Argument nodes than constructor or method parameters makes this
							// index run past paramInfo. The exception ends in the catch below,
							// which returns null.
							Type paramType = paramInfo[i].ParameterType;
							arguments[i++] = ReadPropertyValue(argNode, paramType, TypeDescriptor.GetConverter(paramType), null, "");
						}
					}

					// Check if all arguments are valid.
					if (i != paramInfo.Length)
					{
						return null;
					}
					instanceDescriptor = new InstanceDescriptor(memberInfo, arguments);
				} // if(memberInfo is MethodBase)

			}
			catch
			{
				return null;
			}
			return instanceDescriptor;
		}

		/// <summary>
		/// Appends a general error to the list of errors (SerializationErrors).
		/// </summary>
		/// <param name="severity">Severity</param>
		/// <param name="errorMessage">Error string</param>
		private void AddSerializationGeneralError(Severity severity, string errorMessage)
		{
			SerializationError error = new SerializationError(severity, errorMessage);
			m_PanelSerializationErrors.Add(error);
		}

		/// <summary>
		/// Appends a control error to the list of errors (SerializationControlErrors).
		/// </summary>
		/// <param name="severity">Severity</param>
		/// <param name="control">Control gerenating the error</param>
		/// <param name="controlName">Control's name</param>
		/// <param name="errorMessage">Error string</param>
		private void AddSerializationControlError(Severity severity, Control control, string controlName, string errorMessage)
		{
			SerializationControlError error = new SerializationControlError(severity, control, controlName, errorMessage);
			m_PanelSerializationErrors.Add(error);
		}

		/// <summary>
		/// Appends a unknown control error to the list of errors (SerializationUnknownControlErrors).
		/// </summary>
		/// <param name="severity">Severity</param>
		/// <param name="control">Control gerenating the error</param>
		/// <param name="controlName">Control's name</param>
		/// <param name="errorMessage">Error string</param>
		private void AddSerializationUnknownControlError(Severity severity, Control control, string controlName, string errorMessage)
		{
			SerializationUnknownControlError error = new SerializationUnknownControlError(severity, control, controlName, errorMessage);
			m_PanelSerializationErrors.Add(error);
		}

        /// <summary>
        /// Deserializes a memory stream.
        /// </summary>
        /// <param name="data">Data byte array</param>
        /// <param name="type">The only type that the data may hold</param>
        /// <returns>The deserialized object.</returns>
		private object DeserializeMemoryStream(byte[] data, Type type)
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// Only the exact requested type is bound. A type used inside the object graph, such as
			// a field of another type, also has to be on the list, or Deserialize throws.
			formatter.Binder = new AllowedTypesBinder(type);
			MemoryStream stream = new MemoryStream(data);
			return formatter.Deserialize(stream);
		}

		/// <summary>
		/// Binds only the given types and refuses every other type that binary data names.
		/// </summary>
		private class AllowedTypesBinder : System.Runtime.Serialization.SerializationBinder
		{
			private Type[] m_AllowedTypes;														// The types that may be read

			/// <summary>
			/// Constructor with the types that may be read.
			/// </summary>
			/// <param name="allowedTypes">The types that may be read</param>
			public AllowedTypesBinder(params Type[] allowedTypes)
			{
				m_AllowedTypes = allowedTypes;
			}

			/// <summary>
			/// Returns the allowed type of the given name.
			/// </summary>
			/// <param name="assemblyName">Assembly name</param>
			/// <param name="typeName">Type name</param>
			/// <returns>The allowed type; for any other type a SerializationException is thrown.</returns>
			public override Type BindToType(string assemblyName, string typeName)
			{
				string assemblySimpleName = new AssemblyName(assemblyName).Name;
				foreach (Type type in m_AllowedTypes)
				{
					if (type.FullName == typeName && type.Assembly.GetName().Name == assemblySimpleName)
					{
						return type;
					}
				}
				// The message names the rejected type so that the failure can be traced.
				throw new System.Runtime.Serialization.SerializationException(string.Format("The type '{0}, {1}' may not be read.", typeName, assemblyName));
			}
		}


        #endregion Deserialization
    }
}
