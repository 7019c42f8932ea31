/*
 * StringWriter that reports UTF-8 as its Encoding, so writers that emit an XML declaration from it
 * state utf-8 instead of StringWriter's default UTF-16.
 */
using System.IO;
using System.Text;
namespace LorveRia.Tools
{
    public class Utf8StringWriter : StringWriter
    {
       public override Encoding Encoding { get { return Encoding.UTF8; } }
    }        
}
