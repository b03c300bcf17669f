/*
 * Reads weather records from a job document into a dictionary keyed by each element's reference
 * attribute, creating each Weather through the DataFactory's track survey data and initialising it
 * with pressure, humidity, temperature, an instrument pressure and three correction flags.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.TrackSurvey;
// ReSharper disable InconsistentNaming

static class WeatherReader
{
    public static Dictionary<StrID, Weather> ReadWeathers(DataFactory daf, XmlDocument xml)
    {
        var nodes = xml.DocumentElement!.SelectNodes(StringTable.Get(114164))!;
        var dic = new Dictionary<StrID, Weather>();
        foreach (XmlElement node in nodes)
        {
            var result = ParsePressureNTemperature(daf, node);
            var weather = result.Weather;
            var fileRefGuid = (StrID)result.Id;

            // Duplicate keys overwrite, so the last element wins.
            dic[fileRefGuid] = weather;
        }
        return dic;
    }

    private static WeatherRecord ParsePressureNTemperature(DataFactory daf, XmlElement node)
    {
        string fileRefGuid = node.GetAttribute(StringTable.Get(113680));

        double pressure = node[StringTable.Get(113709)].GetDoubleOrElse(double.NaN);
        double humidity = node[StringTable.Get(113700)].GetDoubleOrElse(double.NaN);
        double temperature = node[StringTable.Get(113720)].GetDoubleOrElse(double.NaN);

        double instrumentPressure = node[StringTable.Get(113730)].GetDoubleOrElse(double.NaN);
        // Each flag takes false as its fallback when its element is missing.
        bool instrumentPressureHasCorrection = XmlValues.GetNodeValue(node[StringTable.Get(113758)], false);
        bool instrumentTemperatureHasCorrection = XmlValues.GetNodeValue(node[StringTable.Get(113760)], false);
        bool instrumentalPressureHasPPM = XmlValues.GetNodeValue(node[StringTable.Get(113798)], false);

        var weather = daf.TrackSurveyData.CreateWeather();
        weather.Init(pressure, humidity, temperature, instrumentPressure, instrumentPressureHasCorrection, instrumentTemperatureHasCorrection, instrumentalPressureHasPPM);

        return new WeatherRecord { Weather = weather, Id = fileRefGuid };
    }
    /// <summary>
    /// Compares two doubles to a tolerance of ten to the minus decimalPlaces: with 2 places, 1.234
    /// and 1.239 differ by 0.005, below 0.01, so they count as equal; the test is strict, so a
    /// difference equal to the tolerance is not.
    /// </summary>
    private static bool EqualsWithGiveAccuracy(double p1, double p2, int decimalPlaces)
    {
        // Two NaN values count as equal here, unlike with the == operator.
        if (double.IsNaN(p1) && double.IsNaN(p2))
        {
            return true;
        }
        else if (double.IsNaN(p1) || double.IsNaN(p2))
        {
            return false;
        }
        double fault = Math.Pow(10, -decimalPlaces);
        return Math.Abs(p1 - p2) < fault;
    }

    private class WeatherRecord
    {
        public Weather Weather;
        public string Id;
    }
}
