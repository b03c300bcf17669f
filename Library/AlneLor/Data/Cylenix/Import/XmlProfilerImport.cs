/*
 * Reads profiler parameters from an XML file and creates a Profiler bound to a given trolley
 * through the data factory. Import calls TryToLoadNew and then returns newProfiler_. TryToLoadNew
 * resets that field to null and sets it only on success. A null result therefore means the file
 * name was empty, the factory was missing, or the required values were not found.
 */
using System;
using System.Xml;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Import
{
    /// <summary>Импортер данных профилометра</summary>
    public class XmlProfilerImport
	{
		private Profiler newProfiler_;
		private DataFactory dataFactory_;
		
		/// <summary>Создает объект XmlProfilerImport</summary>
		/// <param name="dataFactory">Фабрика объектов</param>
		public XmlProfilerImport(DataFactory dataFactory) {
			dataFactory_ = dataFactory;
			newProfiler_ = null;
		}
		
		/// <summary>Возвращает профилограмму xml-файла с именем первого аргумента</summary>
		/// <param name="filename">Имя файла</param>
		/// <param name="trolley">Тележка профилометра</param>
		public Profiler Import(string filename, Trolley trolley) {
			TryToLoadNew(filename, trolley);
			return newProfiler_;
		}
		
		private bool TryToLoadNew(string filename, Trolley defaultTrolley) {
			bool b = true;
			newProfiler_ = null;
			if(filename != null && filename.Length > 0 && dataFactory_!=null) {
				XmlDocument doc = new XmlDocument();
				// With no resolver, external resources that the document references are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(filename);
				
				double interval = 1e+08;
				double ha = 1e+08;
				double hbtop = 1e+08;
				double hb = 1e+08;
				double draftgrip = 0;
				double hatop = 0;
				
				try {
					// Only the attributes of the body element under profilogram/parameters are
					// read. If that path is missing, SelectSingleNode returns null and the
					// resulting NullReferenceException is caught, so every value keeps its
					// default.
					foreach(XmlNode nodeL1 in doc.SelectSingleNode("profilogram/parameters").ChildNodes) {
						switch(nodeL1.Name) {
								case "scale" :
								String mark = nodeL1.InnerText;
							break;
								case "body" :
								foreach(System.Xml.XmlAttribute nodeL2 in nodeL1.Attributes) {
									switch(nodeL2.Name) {
											case "interval" :
											interval = Format.ToDouble(nodeL2.InnerText);
										break;
											case "hbtop" :
											hbtop = Format.ToDouble(nodeL2.InnerText);
										break;
											case "hb" :
											hb = Format.ToDouble(nodeL2.InnerText);
										break;
											case "ha" :
											ha = Format.ToDouble(nodeL2.InnerText);
										break;
											case "draftgrip" :
											draftgrip = Format.ToDouble(nodeL2.InnerText);
										break;
											case "draftidle" :
											// The draftidle attribute is parsed, but its value is
											// discarded.
											Format.ToDouble(nodeL2.InnerText);
										break;
                                    }
								}
							break;
						}
					}
				} catch(NullReferenceException e) {
				}
				// interval and ha are required, while hb and hbtop may keep 1e+08. hatop is always
				// 0.
				b = !Values.IsNan(interval) && !Values.IsNan(ha);
				if(b && !Values.IsNan(interval)) {
					newProfiler_ = dataFactory_.Cylenix.CreateProfiler();
					newProfiler_.Init("body", hb,hbtop, interval, ha, hatop, draftgrip, defaultTrolley);
				}
			}
			return b;
		}
	}
}
