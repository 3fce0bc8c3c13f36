/*
 * Provides a database timestamp by reading the DBTimeStamp status from the wrapped DBA and
 * converting it to a long.
 */
using System;
using Dial.Catalogues.UpdateDetection;
using Structure;

namespace PremiumPlugInTemplate.ViewModel
{
    public class DbaMetadataReader : IDatabaseMetadataReader
    {
        private readonly DBA _dba;

        public DbaMetadataReader(DBA dba)
        {
            _dba = dba;
        }

        public long GetTimestamp()
        {
            return Convert.ToInt64(_dba.GetDatabaseStatus("DBTimeStamp", false));
        }
    }
}
