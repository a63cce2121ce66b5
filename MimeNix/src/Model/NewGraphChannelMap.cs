using System.Linq;
using CsvHelper.Configuration;
using MimeNix.Data;

namespace MimeNix.Model
{
    /// <summary>
    /// Maps an exported CSV row: column 0 is the time, every further column a channel value.
    /// </summary>
    public sealed class NewGraphChannelMap : ClassMap<NewGraphChannelData>
    {
        public NewGraphChannelMap()
        {
            Map(m => m.DateTime).Index(0);
            Map(m => m.Ch).ConvertUsing(row => row.Context.Record.Skip(1).ToList());
        }
    }
}
