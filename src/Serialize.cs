/*
 * Converts objects to and from text, using XmlSerializer for XML and JavaScriptSerializer for
 * JSON. Http reads every server reply through Json2Obj. The XML pair moves between strings and
 * UTF-8 bytes so the serializers can work on a MemoryStream. A new serializer is built on each
 * call, so the class holds no state.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace TBFWToolUpdate.Bizlogic
{
    public class Serialize
    {
        #region xml序列化
        /// <summary>
        /// 对象转换为Xml字符串(XmlWriter方式,utf-8编码)
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="ToSerialize">对象实体</param>
        /// <returns>转换后的xml字符串</returns>
        public string SerializeToXmlString<T>(T ToSerialize)
        {
            string xmlString = string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // The writer puts UTF-8 bytes into the memory stream, and the whole stream is then
                // decoded back into the returned string.
                System.Xml.XmlTextWriter textWriter = new System.Xml.XmlTextWriter(ms, Encoding.UTF8);
                serializer.Serialize(textWriter, ToSerialize);
                xmlString = UTF8ByteArrayToString(ms.ToArray());
                
            }
            return xmlString;
        }
        /// <summary>
        /// xml字符串转换为对象(XmlReader方式)
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="XmlString">xml字符串</param>
        /// <returns>对象实体</returns>
        public T DeserializeXmlString<T>(string XmlString)
        {
            //1.0.1.1更新包的xml会发生一个编码错误，所以编码方式要重新写过
            T xmlObject = default(T);
            // The string is turned into UTF-8 bytes so the reader parses a byte stream.
            using (MemoryStream ms = new MemoryStream(StringToUTF8ByteArray(XmlString)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                XmlReaderSettings settings = new XmlReaderSettings();
                // With DTDs prohibited, a document containing a DOCTYPE throws. The null resolver
                // stops any external resource from being fetched while reading.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader textReader = XmlReader.Create(ms, settings))
                {
                    xmlObject = (T)serializer.Deserialize(textReader);
                }
            }
            return xmlObject;
        }

        /// <summary>
        /// 字节数组转UTF8字符串
        /// </summary>
        /// <param name="ArrBytes">字节数组</param>
        /// <returns>字符串</returns>
        public string UTF8ByteArrayToString(byte[] ArrBytes)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(ArrBytes);
        }

        /// <summary>
        ///  字符串转UTF8字节数组
        /// </summary>
        /// <param name="XmlString">字符串</param>
        /// <returns>字节数组</returns>
        public byte[] StringToUTF8ByteArray(string XmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(XmlString);
        }

        #endregion xml序列化
       

        #region Json序列化
        public string Obj2Json(object obj)
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();
            // The length cap is raised to 100,000,000 characters so large objects can be written.
            // Json2Obj builds its own serializer with the default limit.
            jss.MaxJsonLength = 100000000;
            
            return jss.Serialize(obj);

        }
        public T Json2Obj<T>(string obj)
        {
            JavaScriptSerializer loJs = new JavaScriptSerializer();

            // Text that is not valid JSON for T makes this throw, so Http.DownLoadPackage checks
            // for empty input first.
            return loJs.Deserialize<T>(obj);
        }
        #endregion
    }
}
