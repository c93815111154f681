/*
 * Reads an XAML resource dictionary embedded in this assembly and returns the trimmed text of its
 * sys:String entries in document order. The XML is scanned forward one node at a time with
 * XmlTextReader, and the reader is disposed in finally whatever happens.
 */
using AndroidProc;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace WeChatDataRecover.Models
{
    public class PathConfigRead
    {
        
        static log4net.ILog logger = log4net.LogManager.GetLogger("PathConfigRead");//日志类
        public static List<string> ReadDevicePath()
        {
            List<String> detailList = new List<string>();
           
               // The resource name is the namespace plus the file name; a mismatch makes the
               // stream null, and the method then returns null rather than an empty list.
               System.IO.Stream resDir = Assembly.GetExecutingAssembly().GetManifestResourceStream("WeChatDataRecover.Models.PathDictionary.xaml");

            if (resDir == null)
            {
                return null;
            }
            //调用 XmlTextReader 类的方法来解析示例目录
            XmlTextReader reader = new XmlTextReader(resDir);
            
                if (reader == null)
                {
                    return null;
                }
                // With no resolver set, external DTDs or entities referenced by the resource are
                // not fetched.
                reader.XmlResolver = null;
                if (detailList == null || detailList.Count > 0)
                {
                    return null;
                }
               
                try
                {
                  
                    //每次读取一个节点
                    while (reader.Read())
                    {
                        
                      
                        //判断节点类型 若为元素则继续
                        if (XmlNodeType.Element == reader.NodeType)
                        {
                            //判断节点名称
                            if ("sys:String" == reader.Name)
                            {
                                //获取某一属性值,取elementName属性值
                                string nodename = reader.GetAttribute("x:Key");
                                //获取单个元素内容,以字符串形式返回
                                string fileStr =reader.ReadElementString().Trim();//去掉前后空格
                                // Only the text is kept, not the key, so callers get the values by
                                // position; matching uses the literal qualified name, so any other
                                // namespace prefix is not found.
                                detailList.Add(fileStr);                            
                            }
                        }
                       

                }
                    
                }
            catch (Exception ex)
            {
                // A parse error is logged, and the entries read so far are still returned.
                logger.Error("PathConfigRead:"+ex.Message);
                }
                finally
                {
                    //关闭此 XmlTextReader 的底层流。
                    if(reader!=null)
                    {
                      reader.Dispose();
                      reader = null;
                    }
              }
           

            return detailList;
        }
    }

  
}
