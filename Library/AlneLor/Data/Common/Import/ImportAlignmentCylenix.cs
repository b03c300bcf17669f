/*
 * Builds one Alignment from up to seven separate source files: horizontal axis, chainage axis,
 * vertical alignment, cant, gauge extension, reference points and precamber. Each part is read by
 * its own reader class, and only when its path is non-empty and the file exists. A missing file or
 * a reader that returns false leaves that part null. The Alignment is created in GeoData only when
 * the horizontal, vertical and cant parts were all read; otherwise Import returns null. Reader
 * error codes are not passed on, so the caller sees only the null result.
 */
using AlneLor.Data;
using AlneLor.Data.Helper;

using AlneLor.Undo;
using System;
using System.IO;

namespace AlneLor.Data.Common.Import
{
   public class ImportAlignmentCylenix
   {
      GeoData m_GeoData;
      DataFactory m_DataFactory;
      /// <summary>
      /// Passed on to the vertical reader for every import made by this instance.
      /// </summary>
      VertAlignRoundingMethod m_VertRoundingMethod;

      public ImportAlignmentCylenix(GeoData geoData, DataFactory dataFactory, VertAlignRoundingMethod vertRoundingMethod)
      {
         m_GeoData = geoData;
         m_DataFactory = dataFactory;
         m_VertRoundingMethod = vertRoundingMethod;
      }

      /// <summary>
      /// The four RefToKm flags and indirectCalculation are not used while reading; they go
      /// unchanged into Alignment.Init.
      /// </summary>
      public Alignment Import(string name,
                              string horFile,
                              string chainageFile,
                              string verticalFile,
                              string cantFile,
                              string refPointFile,
                              string gaugeExtFile,
                              string precamberFile,
                              bool indirectCalculation,
                              bool vertRefToKm,
                              bool cantRefToKm,
          bool gaugeExtRefToKm,
            bool precamberRefToKm)
      {
         Axis horAlignment = null;
         Axis chainAlignment = null;
         Cant cantAlign = null;
         RefPointList refPointList = null;
         VerticalAlignment vertAlign = null;
         GaugeExt gaugeExt = null;
         Precamber precamber = null;

         if (!String.IsNullOrEmpty(horFile) && File.Exists(horFile))
         {
            ImportHorAlignCylenix importHorAlignFactory = new ImportHorAlignCylenix(m_DataFactory);
            if (importHorAlignFactory.ReadFile(horFile))
               horAlignment = importHorAlignFactory.HorAlignment;
         }

         // The chainage file has the same format as the horizontal file and is read by the same
         // reader, into a second, independent Axis.
         if (!String.IsNullOrEmpty(chainageFile) && File.Exists(chainageFile))
         {
            ImportHorAlignCylenix importHorAlignFactory = new ImportHorAlignCylenix(m_DataFactory);
            if (importHorAlignFactory.ReadFile(chainageFile))
               chainAlignment = importHorAlignFactory.HorAlignment;
         }

         if (!String.IsNullOrEmpty(verticalFile) && File.Exists(verticalFile))
         {
            ImportVertAlignCylenix importVertAlignFactory = new ImportVertAlignCylenix(m_DataFactory);
            if (importVertAlignFactory.ReadFile(verticalFile, m_VertRoundingMethod))
               vertAlign = importVertAlignFactory.VertAlignment;
         }

         if (!String.IsNullOrEmpty(cantFile) && File.Exists(cantFile))
         {
            ImportCantCylenix importCantFactory = new ImportCantCylenix(m_DataFactory);
            if (importCantFactory.ReadFile(cantFile))
               cantAlign = importCantFactory.CantAlign;
         }

         if (!String.IsNullOrEmpty(gaugeExtFile) && File.Exists(gaugeExtFile))
         {
            ImportGaugeExtCylenix importGaugeFactory = new ImportGaugeExtCylenix(m_DataFactory);
            if (importGaugeFactory.ReadFile(gaugeExtFile))
               gaugeExt = importGaugeFactory.GaugeExt;
         }

         if (!String.IsNullOrEmpty(refPointFile) && File.Exists(refPointFile))
         {
            ImportRefPointsCSV importRefPointFactory = new ImportRefPointsCSV(m_GeoData, m_DataFactory, null);
            if (importRefPointFactory.ReadFile(refPointFile))
               refPointList = importRefPointFactory.RefPointData;
         }

         if (!String.IsNullOrEmpty(precamberFile) && File.Exists(precamberFile))
         {
            ImportPrecamberCsv importPrecamberFactory = new ImportPrecamberCsv(m_DataFactory);
            if (importPrecamberFactory.Import(precamberFile))
               precamber = importPrecamberFactory.Precamber;
         }

         Alignment alignment = null;
         // Chainage, gauge extension, reference points and precamber are optional and go into Init
         // as null when absent.
         if (horAlignment != null && vertAlign != null && cantAlign != null)
         {
            // An empty name falls back to the horizontal axis name, which its reader takes from
            // the file name without extension.
            if (String.IsNullOrEmpty(name))
               name = horAlignment.Name;

            alignment = m_GeoData.CreateAlignment();
            // The null arguments and the three trailing literals are the same for every import
            // through this class.
            alignment.Init(name, horAlignment, chainAlignment, vertAlign, cantAlign, refPointList, null,
                           precamber, gaugeExt, null, vertRefToKm, cantRefToKm,
                           gaugeExtRefToKm, precamberRefToKm, indirectCalculation, false, false);
         }

         return alignment;
      }
   }
}
