/*
 * Brackets a batch of factory changes in a using block: the constructor starts the group, and
 * Dispose ends it, passing true only when Undo was set.
 */
using System;


namespace AlneLor.Data {
  public class GroupUpdate: IDisposable {
    DataFactory m_Factory;
    bool        m_Undo;

    public GroupUpdate (DataFactory factory) {
      m_Factory = factory;
      if (m_Factory != null)
        m_Factory.BeginGroupUpdate();
    }

    public bool Undo {
      get {
        return m_Undo;
      }
      set {
        m_Undo = value;
      }
    }

    public void Dispose() {
      if (m_Factory != null) {
        if (m_Undo)
          m_Factory.EndGroupUpdate(m_Undo);
        else
          m_Factory.EndGroupUpdate();
      }
    }
  }
}
