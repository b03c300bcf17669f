/*
 * Copies layout plans from one DataFactory into the factory given to the constructor. ImportAll
 * takes the source's GeoData.LayoutPlans, and the list overload passes each plan to the
 * single-plan overload, keeping only non-null results. The single-plan overload rebuilds the
 * plan's axes, alignments and reference points as new objects in the target GeoData, then creates
 * the plan that links them. A plan whose rebuild throws comes back as null and is left out of the
 * list.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common.GVP.Import
{
  public class ImportGvpDatafactory
  {
    public ImportGvpDatafactory(DataFactory dataFactory)
    {
      this.m_DataFactory = dataFactory;
    }

    public List<LayoutPlan> ImportAll(DataFactory fromDataFactory)
    {
      // A null source gives an empty list. The list overload would throw on a null list when it
      // reads Count.
      if (fromDataFactory != null)
        return this.Import(fromDataFactory.GeoData.LayoutPlans);
      return new List<LayoutPlan>(1);
    }

    public List<LayoutPlan> Import(List<LayoutPlan> layoutPlanList)
    {
      List<LayoutPlan> layoutPlanList1 = new List<LayoutPlan>(layoutPlanList.Count);
      foreach (LayoutPlan layoutPlan in layoutPlanList)
      {
        LayoutPlan fromLayoutPlan = layoutPlan;
        LayoutPlan layoutPlan1 = this.Import(fromLayoutPlan);
        if (layoutPlan1 != null)
          layoutPlanList1.Add(layoutPlan1);
      }
      return layoutPlanList1;
    }

    /// <summary>
    /// Each of the five optional parts is rebuilt only when the source has it: create an empty
    /// parent, call Init on it, then create one element per source element and Init it with the new
    /// parent and the source element. Missing parts pass on as null. The parts come first because
    /// the new plan's Init takes them as arguments.
    /// </summary>
    public LayoutPlan Import(LayoutPlan fromLayoutPlan)
    {
      try
      {
        Axis axis1 = null;
        if (fromLayoutPlan.LeftAxis != null)
        {
          axis1 = this.m_DataFactory.GeoData.CreateGVPAxis();
          axis1.Init(fromLayoutPlan.LeftAxis.Name);
          foreach (AxisElement element in fromLayoutPlan.LeftAxis.Elements)
            this.m_DataFactory.GeoData.CreateGVPAxisElement().Init(axis1, element);
        }
        Axis axis3 = null;
        if (fromLayoutPlan.RightAxis != null)
        {
          axis3 = this.m_DataFactory.GeoData.CreateGVPAxis();
          axis3.Init(fromLayoutPlan.RightAxis.Name);
          foreach (AxisElement element in fromLayoutPlan.RightAxis.Elements)
            this.m_DataFactory.GeoData.CreateGVPAxisElement().Init(axis3, element);
        }
        VerticalAlignment alignment1 = null;
        if (fromLayoutPlan.LeftHAlignment != null)
        {
          alignment1 = this.m_DataFactory.GeoData.CreateGVPVerticalAlignment();
          // Unlike the axes and the reference point list, the alignments take no name from the
          // source.
          alignment1.Init();
          foreach (VerticalAlignmentElement alignmentElement in fromLayoutPlan.LeftHAlignment.Elements)
            this.m_DataFactory.GeoData.CreateGVPVerticalAlignmentElement().Init(alignment1, alignmentElement);
        }
        VerticalAlignment alignment3 = null;
        if (fromLayoutPlan.RightHAlignment != null)
        {
          alignment3 = this.m_DataFactory.GeoData.CreateGVPVerticalAlignment();
          alignment3.Init();
          foreach (VerticalAlignmentElement alignmentElement in fromLayoutPlan.RightHAlignment.Elements)
            this.m_DataFactory.GeoData.CreateGVPVerticalAlignmentElement().Init(alignment3, alignmentElement);
        }
        RefPointList list1 = null;
        if (fromLayoutPlan.RefPoints != null)
        {
          list1 = this.m_DataFactory.GeoData.CreateGVPRefPointList();
          list1.Init(fromLayoutPlan.RefPoints.Name);
          foreach (RefPoint element in fromLayoutPlan.RefPoints.Elements)
            this.m_DataFactory.GeoData.CreateGVPRefPoint().Init(list1, element);
        }
        LayoutPlan layoutPlan = this.m_DataFactory.GeoData.CreateLayoutPlan();
        layoutPlan.Init(fromLayoutPlan.Name, axis1, alignment1, axis3, alignment3, list1);
        return layoutPlan;
      }
      catch
      {
      }
      // Reached only when the try block threw. The exception is discarded.
      return null;
    }

    private DataFactory m_DataFactory;
  }
}
