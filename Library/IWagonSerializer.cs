/*
 * Reads and writes wagon arrays through text readers and writers, exposing the format version
 * number it handles.
 */
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model;
using System.IO;

internal interface IWagonSerializer
{
    int FormatVersion { get; }

    Wagon[] ReadWagons(TextReader textReader);

    void WriteWagons(Wagon[] wagons, TextWriter textWriter);
}
