/*
 * Addresses a list cell by section and row, with value equality over both numbers.
 */
using TellaRa.Utils;

namespace TellaRa.ViewModels;

public class IndexPath
{
    /// <summary>
    /// Takes row first but the constructor takes section first, so FromRowSection(2, 0) yields
    /// Section 0, Row 2.
    /// </summary>
    public static IndexPath FromRowSection(int row, int section)
    {
        return new IndexPath(section, row);
    }
    
    public IndexPath()
    {
        
    }

    public IndexPath(int section, int row)
    {
        Section = section;
        Row = row;
    }

    public int Section { get; set; }
    public int Row { get; set; }
    
    /// <summary>
    /// Any non-IndexPath argument falls to object equality, which is false for a distinct object.
    /// </summary>
    public override bool Equals(object obj) => obj is IndexPath other ? this.Equals(other) : base.Equals(obj);

    protected bool Equals(IndexPath other)
    {
        return Section == other.Section && Row == other.Row;
    }

    public override int GetHashCode()
    {
        var viewModelUtils = new ViewModelUtils();
        return viewModelUtils.GenerateHashCode(Section, Row);
    }
}
