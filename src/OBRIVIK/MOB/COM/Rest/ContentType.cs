/*
 * Named body content types; the declaration order fixes their values, with Json at 0.
 */
namespace OBRIVIK.MOB.COM.Rest
{
    public enum ContentType
    {
        Json, Form, JavaScript, XML, Zip, ZipCompressed, Pdf, Sql, LdJson, Mpeg, Vorbis,
        FormData, Css, Html, Csv, Text, Png, Jpeg, Gif, Octet, CsvApp, XExcel
    }
}
