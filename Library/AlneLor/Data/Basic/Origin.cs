using System;

namespace AlneLor.Data.Basic
{
    /// <summary>
    /// Where a stored value came from: source name and kind, the project it was taken from, and when.
    /// </summary>
    public class Origin
    {
        public Origin(string name, OriginType originType, string projectName, ProjectType projectType, DateTime time)
        {
            Name = name;
            OriginType = originType;
            ProjectName = projectName;
            ProjectType = projectType;
            Time = time;
        }

        public string Name { get; }
        public OriginType OriginType { get; }
        public string ProjectName { get; }
        public ProjectType ProjectType { get; }
        public DateTime Time { get; }
    }
}
