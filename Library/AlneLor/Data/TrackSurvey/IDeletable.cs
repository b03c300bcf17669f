namespace AlneLor.Data.TrackSurvey {
    // Defines that objects has to be deleted when they are no longer needed

    public interface IDeletable {
        /// <summary>
        /// Called when the object is no longer needed; see the note above.
        /// </summary>
        void Delete();
    }
}
