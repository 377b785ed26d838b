/*
 * Captures one event hit and renders it as query-string fragments. Each hit has a fixed event
 * type, then URL-encoded category and action, with an optional label and numeric value. QueueTime
 * reports how long ago the object was created.
 */
using System;
namespace Jalrovik.Telemetry
{
    internal class GAHitEvent : IGAHit
    {
        public GAHitEvent(string category, string action, string label, uint? value)
        {
            this.Category = category;
            this.Action = action;
            this.Label = label;
            this.Value = value;
            
            // Construction time is the reference point for QueueTime.
            this.HitTime = DateTime.Now;
        }

        public string Category { get; private set; }
        public string Action { get; private set; }
        public string Label { get; private set; }
        public uint? Value { get; private set; }

        public DateTime HitTime { get; private set; }

        public string PayloadType { get { return GAEventType; } }
        public string PayloadMain 
        { 
            get 
            {
                // Category and action are both required; if either is null or empty the whole
                // payload is null rather than partial.
                if (!string.IsNullOrEmpty(Category) && !string.IsNullOrEmpty(Action)) 
                {
                    var builder = new System.Text.StringBuilder();
                    // Fragments start with '&' so they can follow the type prefix; category is
                    // clipped to 150 encoded characters, action to 500.
                    builder.AppendFormat("&{0}={1}&{2}={3}", GAEventCategoryKey, Category.GAEncode(150), GAEventActionKey, Action.GAEncode(500));
                    if (!string.IsNullOrWhiteSpace(Label))
                    {
                        builder.AppendFormat("&{0}={1}", GAEventLabelKey, Label.GAEncode(500));
                    }

                    if(Value.HasValue)
                    {
                        if (Value.HasValue)
                        {
                            builder.AppendFormat("&{0}={1}", GAEventValueKey, Value.Value);
                        }
                    }

                    return builder.ToString();
                }

                return null;
            }
        }

        public int? QueueTime
        {
            get
            {
                // Whole milliseconds since construction; a hit made 1500.7 ms ago yields 1500.
                return (int)(DateTime.Now - HitTime).TotalMilliseconds;
            }
        }

        #region Private member
        private const string GAEventType = "t=event";
        private const string GAEventCategoryKey = "ec";
        private const string GAEventActionKey = "ea";
        private const string GAEventLabelKey = "el";
        private const string GAEventValueKey = "ev";
        #endregion
    }
}
