/*
 * Builds track-survey weather objects, either from weather elements in a job XML document keyed by
 * their id attribute, or from an existing Cylenix weather object. Both paths create the object
 * through the factory and call Init with the same argument order.
 */
using AlneLor.Data;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using System;
using System.Collections.Generic;
using System.Xml;

internal class WeatherImporter
{
	/// <summary>
	/// Every weather element creates a factory weather object. Elements sharing an id keep only the
	/// last one in the dictionary, although the earlier objects were still created.
	/// </summary>
	public static Dictionary<StrID, Weather> ReadWeathers(DataFactory factory, XmlDocument xml) {
		var nodes = xml.DocumentElement.SelectNodes(StringTable.pao(29446));
		var ls = new Dictionary<StrID, Weather>();
		foreach (XmlElement e_weather in nodes) {
			var ls2 = ReadWeatherRecord(factory, e_weather);
			var obj = ls2.Weather;
			var id = (StrID)ls2.WeatherId;
			ls[id] = obj;
		}
		return ls;
	}

	/// <summary>
	/// Missing numeric values arrive as NaN and missing correction flags as false, and they are
	/// passed to Init unchanged.
	/// </summary>
	private static WeatherRecord ReadWeatherRecord(DataFactory factory, XmlElement e_weather) {
		var id = e_weather.GetAttribute(StringTable.pao(29474));
		var pressure = XmlValues.GetNodeValue(e_weather[StringTable.pao(29503)], double.NaN);
		var temperature = XmlValues.GetNodeValue(e_weather[StringTable.pao(29494)], double.NaN);
		var refractionCoeff = XmlValues.GetNodeValue(e_weather[StringTable.pao(29514)], double.NaN);
		var ppm = XmlValues.GetNodeValue(e_weather[StringTable.pao(29524)], double.NaN);
		var applyRefractionCorrection = XmlValues.GetNodeValue(e_weather[StringTable.pao(29520)], false);
		var applyEarthCurvatureCorrection = XmlValues.GetNodeValue(e_weather[StringTable.pao(29554)], false);
		var applyRawSdPpmCorrection = XmlValues.GetNodeValue(e_weather[StringTable.pao(29592)], false);
		var ret = factory.TrackSurveyData.CreateWeather();
		ret.Init(pressure, temperature,
			refractionCoeff, ppm,
			applyRefractionCorrection, applyEarthCurvatureCorrection, applyRawSdPpmCorrection);
		return new WeatherRecord {
			Weather = ret,
			WeatherId = id,
		};
	}

	/// <summary>
	/// Builds a track-survey weather object from a Cylenix weather object using the same Init order as
	/// ReadWeatherRecord.
	/// </summary>
	public static Weather ConvertWeather(DataFactory factory, AlneLor.Data.Cylenix.Weather w) {
		var pressure = w.Pressure;
		var temperature = w.Temperature;
		var refractionCoeff = w.RefractionCoefficient;
		var ppm = w.Ppm;
		// Each local takes the correction flag matching its own name. Init therefore gets
		// Cylenix's refraction flag in the refraction slot and Cylenix's earth-curvature flag in the
		// earth-curvature slot.
		var applyRefractionCorrection = w.ApplyRefractionCorrection;
		var applyEarthCurvatureCorrection = w.ApplyEarthCurvatureCorrection;
		// This flag fills the last Init slot, the raw-distance ppm correction.
		var applyRawSdPpmCorrection = w.ApplyPPMToRawDistances;
		var ret = factory.TrackSurveyData.CreateWeather();
		ret.Init(pressure, temperature,
			refractionCoeff, ppm,
			applyRefractionCorrection, applyEarthCurvatureCorrection, applyRawSdPpmCorrection);
		return ret;
	}

	private static void replace_nan(ref double value, double with) {
		if(double.IsNaN(value)) {
			value = with;
		}
	}

	private static bool equalBothNaNPrecision(double first, double second, int fractionalDigits) {
		if(double.IsNaN(first) && double.IsNaN(second)) {
			return true;
		}
		if(double.IsNaN(first) || double.IsNaN(second)) {
			return false;
		}
		var exp = Math.Pow(10, -fractionalDigits);
		return Math.Abs(first - second) < exp;
	}

	/// <summary>
	/// Pairs a created weather with its id string so ReadWeathers can key it.
	/// </summary>
	private class WeatherRecord {
		public Weather Weather;
		public string WeatherId;
	}
}
