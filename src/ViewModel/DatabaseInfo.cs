/*
 * Plain data for one database: file path, display name, label, UTC timestamp and update index URL.
 */
using System;

namespace PremiumPlugInTemplate.ViewModel
{
    public class DatabaseInfo
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public DateTime Date { get; set; }
        public string UpdateIndexUrl { get; set; }
    }
}
