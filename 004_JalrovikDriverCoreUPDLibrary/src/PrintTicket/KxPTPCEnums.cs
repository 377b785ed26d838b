/*
 * Enumerations for print ticket and capabilities entries: whether a scored property is a parameter
 * reference or a value, the value's type, the settings constraint, and whether the namespace is
 * public or private.
 */
using System;
using System.Xml.Serialization;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    internal enum KxPTScoredPropertyType
    {
        ParameterRef = 0,
        Value = 1
    }

    internal enum KxPTPCValueType
    {
        String = 0,
        Int,
        Decimal,
        QName,
        None
    }

    internal enum KxPTPCConstraint
    {
        None = 0,
        DeviceSettings,
        PrintSettings,
        Locked
    }

    internal enum KxPTPCNamespace
    {
        Public = 0,
        Private
    }
}
