/*
 * JSON-mapped wrapper around one array of long values, used in nested tables.
 */
using Donuts;
using Donuts.Datas;

public class PrivateLessonGame03DataLongTable
{
    [JsonField]
    public long[] Table { get; private set; }
}
