/*
 * Property metadata that also carries a SampleMetadataOptions value, fixed in the constructor and
 * readable through Options; the default value goes to the base.
 */
using System;
using System.Windows;

namespace OBDATEC
{
    public class SampleMetadata : System.Windows.FrameworkPropertyMetadata
    {
        private SampleMetadataOptions _options;

        public SampleMetadata(
            Object defaultValue,
            SampleMetadataOptions options)
            : base(defaultValue)
        {
            _options = options;
        }

        public SampleMetadataOptions Options
        {
            get
            {
                return _options;
            }
        }
    }
}
