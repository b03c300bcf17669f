/*
 * Reads weather elements into dictionaries keyed by each element's ID attribute. The two public
 * methods select nodes by different paths and differ only in how the Weather object is created.
 * LoadWeathersFromFactory creates it through the factory, while LoadWeathers passes a null
 * factory, so ReadWeather creates a MemWeather. Missing numbers become NaN and missing flags
 * become false.
 */
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using System.Collections.Generic;
using System.Xml;

internal class WeatherImporter2 {
    public static Dictionary<StrID, Weather> LoadWeathersFromFactory(DataFactory factory, XmlDocument document) {
        XmlNodeList weatherNodes = document.DocumentElement.SelectNodes(xy.pao(112593));
        Dictionary<StrID, Weather> dictionary = new Dictionary<StrID, Weather>();
        foreach (XmlElement item in weatherNodes) {
            WeatherRecord record = ReadWeather(factory, item);
            Weather weather = record.Weather;
            StrID id = (StrID)record.Id;
            // If IDs repeat, the later element overwrites the earlier one.
            dictionary[id] = weather;
        }
        return dictionary;
    }

    public static Dictionary<StrID, Weather> LoadWeathers(XmlDocument document) {
        XmlNodeList weatherNodes = document.DocumentElement.SelectNodes(xy.pao(112141));
        Dictionary<StrID, Weather> dictionary = new Dictionary<StrID, Weather>();
        foreach (XmlElement item in weatherNodes) {
            WeatherRecord record = ReadWeather(null, item as XmlElement);
            Weather weather = record.Weather;
            StrID id = (StrID)record.Id;
            dictionary[id] = weather;
        }
        return dictionary;
    }

    private static WeatherRecord ReadWeather(DataFactory factory, XmlElement element) {
        string id = element.GetAttribute(xy.pao(112169));
        double firstValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112166)], double.NaN);
        double secondValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112189)], double.NaN);
        double correctionValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112177)], double.NaN);
        double fourthValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112219)], double.NaN);
        bool correctionFlag = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112215)], false);
        bool refractionFlag = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112249)], false);
        bool extraFlag = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112287)], false);
        // The refraction type is derived from the correction value and its flag through
        // AtmosphericCorrection, and 0.005 is passed unchanged to ToRefractionType.
        RefractionType refractionType = (RefractionType)new Brimeto.Rw.Core.Devices.Totalstations.AtmosphericCorrection(correctionValue, correctionFlag).ToRefractionType(0.005);
        // This is true when either the refraction flag or the correction flag is set.
        bool anyCorrection = refractionFlag || correctionFlag;
        // This is fixed at 1.0 and is never read from the element.
        double atmCorrPpm = 1.0;
        Weather weather = null;
        weather = ((factory != null) ? factory.Cylenix.CreateWeather() : new AlneLor.Data.Cylenix.Mem.MemWeather());
        weather.Init(firstValue, secondValue, refractionType, atmCorrPpm, correctionValue, fourthValue, anyCorrection, refractionFlag, correctionFlag, extraFlag);
        return new WeatherRecord {
            Weather = weather,
            Id = id
        };
    }

    private class WeatherRecord {
        public Weather Weather;

        public string Id;
    }
}
