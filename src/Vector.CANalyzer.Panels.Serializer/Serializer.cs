/*
 * Groups fixed name strings into three structs of constants, one each for attribute, property and
 * tag names; the structs hold nothing else, so callers read them through the struct name without
 * creating instances.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Vector.CANalyzer.Panels
{
    #region Attributes

    internal struct Attributes
    {
        public const string cType = "Type";
        public const string cName = "Name";
        public const string cControlName = "ControlName";
        public const string cControls       = "Controls";
        public const string cChildren       = "Children";
        public const string cMember     = "Member";
    }

    #endregion

    #region Properties

    internal struct Properties
    {
        /// <summary>
        /// Same text as Attributes.cName but a separate constant, so changing one leaves the other
        /// unchanged.
        /// </summary>
        public const string cName       = "Name";
        public const string cLocation   = "Location";
        public const string cSize       = "Size";
    }

    #endregion

    #region Tags

    internal struct Tags
    {
        public const string cPanel  = "Panel";
        public const string cObject = "Object";
        public const string cProperty = "Property";
        public const string cArgument = "Argument";
        public const string cItem = "Item";
    }

    #endregion
}
