namespace Brimeto.Rw.Core.ClearanceProfiles
{
    // Exception texts of the clearance simulation, under the resource table names the callers use;
    // each text is written from the arguments its caller passes.

    internal static class CPResources
    {
        /// <summary>Followed by the value.</summary>
        internal const string ExceptionText_InvalidSubArgument = "Invalid value: ";

        internal const string ExceptionText_ProfileHasNoBogies = "A wagon needs at least one bogie.";

        internal const string ExceptionText_OverallLengthTooSmall = "The wagon is too short for its bogies and offsets.";

        /// <summary>{0} attempt, {1} remaining error, {2} radius, {3} 'i' inside or 'e' outside.</summary>
        internal const string ExceptionText_InvalidOperation_BogiePositioningFailed = "Positioning the bogie failed after {0} attempts (error {1}, radius {2}, {3}).";

        internal const string ExceptionText_InvalidOperation_ForcedSetOnNotStableWagon = "Only a stable wagon can be set onto the track.";

        internal const string ExceptionText_InvalidOperation_CalledPushOnNonStableWagon = "Only a stable wagon can push the next wagon.";

        internal const string ExceptionText_InvalidOperation_CalledPullOnNonStableWagon = "Only a stable wagon can pull the previous wagon.";

        internal const string ExceptionText_InvalidOperation_MissingFrontAxleLocation = "The front axle has not been placed.";

        internal const string ExceptionText_InvalidOperation_MissingRearAxleLocation = "The rear axle has not been placed.";

        /// <summary>{0} "" or "not " for this wagon's front bogie, {1} for the next wagon's rear bogie.</summary>
        internal const string ExceptionText_InvalidOperation_MismatchJacobsBogie = "The front bogie is {0}shared but the next wagon's rear bogie is {1}shared.";

        /// <summary>{0} "" or "not " for the previous wagon's front bogie, {1} for this wagon's rear bogie.</summary>
        internal const string ExceptionText_InvalidOperation_MismatchJacobsBogiePull = "The previous wagon's front bogie is {0}shared but the rear bogie is {1}shared.";

        /// <summary>Followed by the wagon type.</summary>
        internal const string ExceptionText_InvalidOperation_UnknownWagonType = "Unknown wagon type: ";
    }

    internal static class CoreResources
    {
        internal const string WagonCompositionMustContainNonNullWagonModels = "A wagon composition needs at least one wagon.";

        /// <summary>{0} index of the missing wagon.</summary>
        internal const string WagonCompositionMustContainNonNullWagonModelsFormat = "Wagon {0} of the composition is missing.";

        internal const string BeginChainageGreaterEqualToEndChainage = "The begin chainage must be less than the end chainage.";
    }
}
