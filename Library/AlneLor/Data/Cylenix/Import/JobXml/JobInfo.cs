/*
 * Holds a job's name, product and timestamp; the constructor stores its three arguments unchanged
 * in settable properties.
 */
using System;

namespace AlneLor.Data.Cylenix.Import.JobXml;

public class JobInfo
{
    public JobInfo(string jobName, string jobProduct, DateTime timestamp)
    {
        JobName = jobName;
        Product = jobProduct;
        Timestamp = timestamp;
    }

    public string JobName { get; set; }

    public string Product { get; set; }

    public DateTime Timestamp { get; set; }
}
