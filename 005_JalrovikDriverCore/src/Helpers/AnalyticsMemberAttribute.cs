/*
 * Tags properties, repeatably and inheritably, with a constructor-set integer Level and an
 * optional Property string.
 */
using System;

namespace Jalrovik.Driver.Core.Helpers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class AnalyticsMemberAttribute : Attribute
    {
        public int Level { get; set; }
        public string Property { get; set; }

        public AnalyticsMemberAttribute(int level) 
        {
            Level = level;
        }
    }
}
