/*
 * Named group of point definitions; Points exposes the live list, and entries are added to it
 * directly.
 */
using System.Collections.Generic;

internal class PointSection
{
    private string sectionName;
    private List<PointDefinition> points = new();
    
    public string SectionName
    {
        get { return sectionName; }
        set { sectionName = value; }
    }

    public List<PointDefinition> Points => points;
}
