/*
 * Copies the Vorsys measurement jobs of a source DataFactory into a destination DataFactory. Each
 * import first runs ImportFromDatafactory.Import. Its calibration mappings later give the
 * destination counterpart of each source calibration. It then walks the source jobs and recreates
 * their masts, mast fields, line points, profiler points, platforms and gauges in the destination,
 * wiring each to destination objects. Three lookups carry the correspondences: mastMapping for
 * masts within one job, vorsysPoiontMapping for measure points across the whole run, and hashList
 * for reference tracks, which are matched by content hash so an equal destination track is reused.
 * Every write happens inside one GroupUpdate on the destination.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Import;
using AlneLor.Data.Common.Misc;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Cylenix.Calibration.Import;
using AlneLor.Data.Vorsys.Filter;
using AlneLor.Data.Vorsys.Info;
using AlneLor.BralaTia;
using AlneLor.Interfaces.Vorsys.Filter;
using AlneLor.IO;

namespace AlneLor.Data.Vorsys.Import
{
    /// <summary>
    /// transfers a whole mml measuredata->requested track model (without reference track, platform, survey points)
    /// from one datafactory to the new destination datafactory
    /// </summary>
    public class ImportMeasureData
    {
        /// <summary>
        /// Jobs are read from here; the filtered Import also calls UpgradeImportJobData on it
        /// before enumerating its jobs.
        /// </summary>
        private DataFactory sourceDataFactory;
        /// <summary>
        /// Receives every object created by the import; its reference tracks, as they stand when
        /// GetReferenceTrackHashs runs, seed hashList.
        /// </summary>
        private DataFactory destinationDataFactory;

        /// <summary>
        /// Source mast to destination mast for the job currently being copied. It is cleared at the
        /// start of each job, so a mast field can only be linked to masts copied for its own job.
        /// </summary>
        private TupelList<Mast> mastMapping;
        /// <summary>
        /// Creates reference tracks that have no hash match in the destination, and imports the
        /// reference points once after the filtered Import's job loop.
        /// </summary>
        private ImportReferenceTrackDataFactory importReferenceTrackDataFactory;
        private ImportAlignmentDataFactory importAlignmentDataFactory;
        /// <summary>
        /// Built with both factories; its Import brings the geo model across, and its
        /// MappingTrolleyCalibration and MappingProfilerCalibration translate source calibrations
        /// into destination ones instead of copying them.
        /// </summary>
        private ImportFromDatafactory importFromDatafactory;

        /// <summary>
        /// Pairs of (content hash, destination reference track). It is a list rather than a
        /// dictionary because several tracks may share one hash, and GetReferenceTrack then chooses
        /// among them by name.
        /// </summary>
        private List<KeyValuePair<string, ReferenceTrack>> hashList = new List<KeyValuePair<string, ReferenceTrack>>();
        /// <summary>
        /// Source measure point to its destination copy. It is filled while line points are created
        /// and read by ImportVorsysProfilerPoint. It is cleared only at the start of an import run,
        /// so a profiler point can reach points copied for earlier mast fields and jobs of the same
        /// run.
        /// </summary>
        private VorsysPointMap vorsysPoiontMapping = new VorsysPointMap();



        /// <summary>
        /// Init import with Datafactories
        /// </summary>
        /// <param name="fromDf"></param>
        /// <param name="toDf"></param>
        public ImportMeasureData(DataFactory fromDf, DataFactory toDf)
        {
            sourceDataFactory = fromDf;
            // The destination must be assigned before the helpers below are built and before
            // GetReferenceTrackHashs reads its reference tracks.
            destinationDataFactory = toDf;

            // create Import Class
            importReferenceTrackDataFactory = new ImportReferenceTrackDataFactory(destinationDataFactory);
            importAlignmentDataFactory = new ImportAlignmentDataFactory(destinationDataFactory);

            // build hashs
            GetReferenceTrackHashs();

            // mapping
            mastMapping = new TupelList<Mast>();

            // These helpers are created once and reused by every Import call on this instance.
            importFromDatafactory = new ImportFromDatafactory(fromDf, toDf);
        }




        /// <summary>
        /// Import all vorsis measuredata to dest df
        /// </summary>
        /// <returns></returns>
        public bool Import()
        {
            // retVal is never changed in this method, so it returns true unless
            // ImportWithoutMeasure throws.
            bool retVal = true;

            // first import data without measure data
            ImportWithoutMeasure();

            return retVal;
        }




        /// <summary>
        /// Rebuilds hashList from scratch with one entry per destination reference track, hashed by
        /// ReferenceTrackHash.CalcReferenceTrackHash; tracks with equal hashes stay as separate
        /// entries.
        /// </summary>
        private void GetReferenceTrackHashs()
        {
            hashList.Clear();
            foreach (ReferenceTrack _refTrack in destinationDataFactory.GeoData.ReferenceTracks)
            {
                string _hash = ReferenceTrackHash.CalcReferenceTrackHash(_refTrack);

                hashList.Add(new KeyValuePair<string, ReferenceTrack>(_hash, _refTrack));
            }
        }




        private void ImportGeoModelData()
        {
            // The rehash has to follow this import so that reference tracks the destination holds
            // after it are found by GetReferenceTrack rather than imported a second time.
            importFromDatafactory.Import();
            GetReferenceTrackHashs();
        }




        /// <summary>
        /// Copies every source job with no job selection, no point filter and no progress reports.
        /// Unlike the filtered Import it does not call UpgradeImportJobData or ImportRefPoints. It
        /// copies platforms but creates no platform points.
        /// </summary>
        private void ImportWithoutMeasure()
        {
            // All destination changes happen inside this GroupUpdate scope, which the using
            // statement disposes even when an exception escapes.
            using (new GroupUpdate(destinationDataFactory))
            {
                // clear
                vorsysPoiontMapping.Clear();
                ImportGeoModelData();

                // Order inside each job matters. Masts come before mast fields, because fields
                // resolve MastA and MastB through mastMapping. Line points come before profiler
                // points, because profiler points resolve their measure point through
                // vorsysPoiontMapping.
                foreach (Job _srcJob in sourceDataFactory.VorsysData.Jobs)
                {
                    // Copy Job w/o masts

                    mastMapping.Clear();
                    Job _dstJob = destinationDataFactory.VorsysData.CreateJob(_srcJob.Name, _srcJob.Guid, false);

                    // Copy Masts from Job
                    foreach (Mast _srcMast in _srcJob.Masts)
                    {
                        TrolleyCalibration _trolleyCalibration = null;
                        // Calibrations are not copied: the source calibration is looked up in
                        // importFromDatafactory's mapping, which is why ImportGeoModelData runs
                        // before this loop; a null calibration stays null.
                        if (_srcMast.TrolleyCalibration != null)
                        {
                            _trolleyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(_srcMast.TrolleyCalibration);
                        }

                        Mast _dstMast = destinationDataFactory.VorsysData.CreateMast();
                        _dstMast.Init(_dstJob, _srcMast, _trolleyCalibration);

                        mastMapping.Add(_srcMast, _dstMast);
                    }

                    // Copy Datafield from Job
                    foreach (MastField _srcMastField in _srcJob.MastFields)
                    {
                        MastField _dstMastField = destinationDataFactory.VorsysData.CreateMastField();

                        // Both masts are resolved in this job's mastMapping, filled by the mast
                        // loop just above.
                        Mast _mastA = mastMapping.Find(_srcMastField.MastA);
                        Mast _mastB = mastMapping.Find(_srcMastField.MastB);

                        Trolley _tachyTrolley = null;
                        if (_srcMastField.TachyTrolley != null)
                        {
                            // Trolley, tribrach, prism orientation and backsight are created as
                            // new destination objects for each mast field from the source ones,
                            // unlike calibrations, which are shared through the mapping.
                            _tachyTrolley = destinationDataFactory.Cylenix.CreateTrolley();
                            _tachyTrolley.Init(_srcMastField.TachyTrolley);
                        }

                        Tribrach _tachyTribrach = null;
                        if (_srcMastField.Tribrach != null)
                        {
                            _tachyTribrach = destinationDataFactory.Cylenix.CreateTribrach();
                            _tachyTribrach.Init(_srcMastField.Tribrach);
                        }

                        Trolley _prismTrolley = null;
                        if (_srcMastField.PrismTrolley != null)
                        {
                            _prismTrolley = destinationDataFactory.Cylenix.CreateTrolley();
                            _prismTrolley.Init(_srcMastField.PrismTrolley);
                        }

                        TrolleyOrientation _pTrollyOri = null;
                        if (_srcMastField.PrismTrolleyOri != null)
                        {
                            _pTrollyOri = destinationDataFactory.Cylenix.CreateTrolleyOrientation();
                            _pTrollyOri.Init(_srcMastField.PrismTrolleyOri);
                        }

                        TrolleyCalibration _tachyCal = null;
                        if (_srcMastField.TachyTrolleyCalibration != null)
                        {
                            _tachyCal = importFromDatafactory.MappingTrolleyCalibration.Find(_srcMastField.TachyTrolleyCalibration);
                        }

                        TrolleyCalibration _prismCal = null;
                        if (_srcMastField.PrismTrolleyCalibration != null)
                        {
                            _prismCal = importFromDatafactory.MappingTrolleyCalibration.Find(_srcMastField.PrismTrolleyCalibration);
                        }

                        BackSight _backSight = null;
                        if (_srcMastField.BackSight != null)
                        {
                            _backSight = destinationDataFactory.Cylenix.CreateBackSight();
                            _backSight.Init(null, _srcMastField.BackSight);
                        }


                        // Scalar settings are passed straight from the source field; only object
                        // references are swapped for their destination counterparts.
                        _dstMastField.Init(_dstJob, _srcMastField.Name, _srcMastField.Guid, _mastA, _mastB, _srcMastField.StartPoint, _srcMastField.EndPoint,
                            _srcMastField.GridWidth, _srcMastField.InitGap, _srcMastField.EndGap, _srcMastField.Orientation,
                            _srcMastField.Inverted, _srcMastField.Length, _srcMastField.ObservationScale, _srcMastField.HCorr,
                            _srcMastField.HzAngleCorr, _srcMastField.VAngleCorr,
                            _tachyTrolley, _tachyTribrach, _prismTrolley, _pTrollyOri, _tachyCal, _prismCal, _backSight);


                        // Ausrichtungspunkte in destination datafactory anlegen
                        foreach (VorsysPoint _srcVorsysPointGrid in _srcMastField.MeasurePoints())
                        {
                            // PLATFORM points are left out here; platforms are copied per job
                            // further down.
                            if (_srcVorsysPointGrid.PointType != VorsysPointType.PLATFORM)
                            {
                                TrolleyCalibration _trollyCalibration = null;
                                if (_srcVorsysPointGrid.TrolleyCalibration != null)
                                {
                                    _trollyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(_srcVorsysPointGrid.TrolleyCalibration);
                                }

                                var _vorsysPointGrid = destinationDataFactory.VorsysData.CreateLinePoint();
                                _vorsysPointGrid.Init(_dstJob, _dstMastField, _srcVorsysPointGrid, _trollyCalibration);
                                // Recorded so that ImportVorsysProfilerPoint can link profiler
                                // points of this or a later field or job to this copy.
                                vorsysPoiontMapping.AddMapping(_srcVorsysPointGrid, _vorsysPointGrid);
                            }
                        }

                        // Profiler point clinometer
                        foreach (VorsysProfilerPoint _srcVorsysProfilerPoint in _srcMastField.VorsysProfilerPoints())
                        {
                            // Runs only after all line points of this field have been mapped.
                            ImportVorsysProfilerPoint(_dstJob, _dstMastField, _srcVorsysProfilerPoint);
                        }
                    }

                    // reference track
                    if (_srcJob.ReferenceTrack != null)
                    {
                        // Resolved by content hash, so jobs whose reference tracks are equal end
                        // up sharing one destination track.
                        _dstJob.ReferenceTrack = GetReferenceTrack(_srcJob.ReferenceTrack);
                    }

                    // temp platform points
                    List<VorsysPoint> _temppointlist = _srcJob.PlatformPoints;

                    // Each platform is recreated for the destination job with its calibration
                    // translated through the mapping.
                    foreach (Platform _tempOldPlatform in _srcJob.Platform)
                    {
                        TrolleyCalibration _trollyCalibration = null;
                        if (_tempOldPlatform.TrolleyCalibration != null)
                        {
                            _trollyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(_tempOldPlatform.TrolleyCalibration);
                        }

                        var _tempPlatform = destinationDataFactory.VorsysData.CreatePlatform();
                        _tempPlatform.Init(_dstJob, _tempOldPlatform, _trollyCalibration);
                    }

                    // Import gauge
                    foreach (Gauge _srcGauge in _srcJob.GaugeList)
                    {
                        // Gauges take only the destination job and their source; nothing in this
                        // class looks them up afterwards.
                        var _gauge = destinationDataFactory.VorsysData.CreateGauge();
                        _gauge.Init(_dstJob, _srcGauge);
                    }

                    // Clinometer out of measure
                    foreach (VorsysProfilerPoint _srcVorsysProfilerPoint in _srcJob.VorsysProfilerPointsJob())
                    {
                        // Job-level profiler points belong to no mast field, so null is passed.
                        // They run after every field, so a measure point from any field of the run
                        // can be found.
                        ImportVorsysProfilerPoint(_dstJob, null, _srcVorsysProfilerPoint);
                    }
                }
            }
        }



        /// <summary>
        /// Returns a destination reference track equal by content hash to refTrack, importing one
        /// if needed. Among entries with that hash, a name match wins, and because the loop does
        /// not stop, the last matching entry is taken. Otherwise the first entry with the hash is
        /// used. Example: hashList holds (h1, A) and (h1, B). A source track named B with hash h1
        /// gets B, and one named C gets A. Only when no entry has the hash is a new track imported
        /// and added, so the next job with an equal track reuses it.
        /// </summary>
        private ReferenceTrack GetReferenceTrack(ReferenceTrack refTrack)
        {
            ReferenceTrack _refTrack = null;
            string _hash = null;

            bool calc = true;
            if (calc)
            {
                _hash = ReferenceTrackHash.CalcReferenceTrackHash(refTrack);

                var _listOfHash = hashList.FindAll((KeyValuePair<string, ReferenceTrack> _ref) => { return _hash == _ref.Key; });
                if (_listOfHash.Count > 0)
                {
                    // names with same hash?
                    foreach (KeyValuePair<string, ReferenceTrack> _refpair in _listOfHash)
                    {
                        if (_refpair.Value.Name == refTrack.Name)
                        {
                            _refTrack = _refpair.Value;
                            calc = false;
                        }
                    }

                    if (calc)
                    {
                        _refTrack = _listOfHash[0].Value;
                        calc = false;
                    }
                }
            }

            if (calc)
            {
                // not exist, create
                _refTrack = importReferenceTrackDataFactory.ImportReferenceTrack(refTrack, false);

                // add to hashlit
                hashList.Add(new KeyValuePair<string, ReferenceTrack>(_hash, _refTrack));
            }

            return _refTrack;
        }




        /// <summary>
        /// Import vorsys measure data of selected job (filtered by retval list)
        /// in destination datafactory
        /// </summary>
        /// <param name="jobInfoList">imported job info list</param>
        /// <param name="importFilter">import filter</param>
        /// <param name="progress">process info</param>
        /// <returns></returns>
        public bool Import(List<JobInfo> jobInfoList, IImportFilter importFilter, Progress progress)
        {
            bool retVal = true;

            // Progress advances once per source mast field of each matched job. Example: 4
            // selected fields give 25 per step. With 0 selected fields the double division yields
            // infinity, and the clamp below turns the first step into 100.
            int _selectedMeasurepointsCount = GetSelectedMeasurepointsCount(jobInfoList);
            double _progressIncrease = 100.0 / _selectedMeasurepointsCount;
            double _progress = 0.0;
            // send init progress
            if (progress != null)
            {
                progress(((int)_progress));
            }

            // One GroupUpdate scope wraps the whole run: the mapping clear, the geo model import,
            // UpgradeImportJobData, every job and the reference point import. UpgradeImportJobData
            // runs before the job loop so the loop reads the upgraded source jobs.
            using (new GroupUpdate(destinationDataFactory))
            {
                // clear
                vorsysPoiontMapping.Clear();

                // import geomodel first
                ImportGeoModelData();

                // We need an import within an import :-(
                // V 2.0.1 -> V 2.1.0
                sourceDataFactory.VorsysData.UpgradeImportJobData();

                // first import data without measure data
                foreach (Job _srcJob in sourceDataFactory.VorsysData.Jobs)
                {
                    // read job info by name
                    JobInfo _jobInfo = jobInfoList.Find((JobInfo _jobInfo1) => { return _jobInfo1.MatchesJob(_srcJob); });
                    // Source jobs without a matching JobInfo are skipped entirely, masts included,
                    // and do not advance progress.
                    if (_jobInfo != null)
                    {
                        // Job setup, mast copy and field copy follow the same order rules as
                        // ImportWithoutMeasure.
                        retVal = true;

                        // Copy Job w/o masts
                        mastMapping.Clear();
                        Job _dstJob = destinationDataFactory.VorsysData.CreateJob(_srcJob.Name, _srcJob.Guid, false);

                        // Copy Masts from Job
                        foreach (Mast _srcMast in _srcJob.Masts)
                        {
                            // Every mast of a selected job is copied, even masts whose mast fields
                            // are not selected.
                            TrolleyCalibration _trolleyCalibration = null;
                            if (_srcMast.TrolleyCalibration != null)
                            {
                                _trolleyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(_srcMast.TrolleyCalibration);
                            }

                            Mast _dstMast = destinationDataFactory.VorsysData.CreateMast();
                            _dstMast.Init(_dstJob, _srcMast, _trolleyCalibration);

                            mastMapping.Add(_srcMast, _dstMast);
                        }

                        // Copy Datafield from Job
                        List<MastField> _srcMastFieldList = _srcJob.MastFields;
                        List<MastFieldInfo> _mfInfoList = _jobInfo.MastFieldList;
                        // A field is copied only if some MastFieldInfo matches it, yet every field
                        // of the job advances progress below.
                        foreach (MastField _srcMastField in _srcMastFieldList)
                        {
                            // mast field import?
                            if (_mfInfoList.Find((MastFieldInfo _mastInfo) => { return _mastInfo.MatchesMastField(_srcMastField); }) != null)
                            {
                                MastField _dstMastField = destinationDataFactory.VorsysData.CreateMastField();

                                Mast _mastA = mastMapping.Find(_srcMastField.MastA);
                                Mast _mastB = mastMapping.Find(_srcMastField.MastB);

                                Trolley _tachyTrolley = null;
                                if (_srcMastField.TachyTrolley != null)
                                {
                                    _tachyTrolley = destinationDataFactory.Cylenix.CreateTrolley();
                                    _tachyTrolley.Init(_srcMastField.TachyTrolley);
                                }

                                Tribrach _tachyTribrach = null;
                                if (_srcMastField.Tribrach != null)
                                {
                                    _tachyTribrach = destinationDataFactory.Cylenix.CreateTribrach();
                                    _tachyTribrach.Init(_srcMastField.Tribrach);
                                }

                                Trolley _prismTrolley = null;
                                if (_srcMastField.PrismTrolley != null)
                                {
                                    _prismTrolley = destinationDataFactory.Cylenix.CreateTrolley();
                                    _prismTrolley.Init(_srcMastField.PrismTrolley);
                                }

                                TrolleyOrientation _pTrollyOri = null;
                                if(_srcMastField.PrismTrolleyOri != null)
                                {
                                    _pTrollyOri = destinationDataFactory.Cylenix.CreateTrolleyOrientation();
                                    _pTrollyOri.Init(_srcMastField.PrismTrolleyOri);
                                }

                                TrolleyCalibration _tachyCal = null;
                                if (_srcMastField.TachyTrolleyCalibration != null)
                                {
                                    _tachyCal = importFromDatafactory.MappingTrolleyCalibration.Find(_srcMastField.TachyTrolleyCalibration);
                                }

                                TrolleyCalibration _prismCal = null;
                                if (_srcMastField.PrismTrolleyCalibration != null)
                                {
                                    _prismCal = importFromDatafactory.MappingTrolleyCalibration.Find(_srcMastField.PrismTrolleyCalibration);
                                }

                                BackSight _backSight = null;
                                if(_srcMastField.BackSight != null)
                                {
                                    _backSight = destinationDataFactory.Cylenix.CreateBackSight();
                                    _backSight.Init(null, _srcMastField.BackSight);
                                }

                                _dstMastField.Init(_dstJob, _srcMastField.Name, _srcMastField.Guid, _mastA, _mastB, _srcMastField.StartPoint, _srcMastField.EndPoint,
                                    _srcMastField.GridWidth, _srcMastField.InitGap, _srcMastField.EndGap, _srcMastField.Orientation,
                                    _srcMastField.Inverted, _srcMastField.Length, _srcMastField.ObservationScale, _srcMastField.HCorr, 
                                    _srcMastField.HzAngleCorr, _srcMastField.VAngleCorr,
                                    _tachyTrolley, _tachyTribrach, _prismTrolley, _pTrollyOri, _tachyCal, _prismCal, _backSight);

                                // filter ?
                                List<VorsysPoint> _mpFiltered = new List<VorsysPoint>(1);
                                List<VorsysPoint> _mp = _srcMastField.MeasurePoints();
                                // A null filter imports every measure point; otherwise the
                                // filter's PointFilter decides which ones are copied.
                                if (importFilter != null)
                                {
                                    _mpFiltered = importFilter.PointFilter.Filter(_mp);
                                }
                                else
                                {
                                    _mpFiltered = _mp;
                                }

                                // Ausrichtungspunkte in destination datafactory anlegen
                                foreach (VorsysPoint _srcVorsysPointGrid in _mpFiltered)
                                {
                                    // PLATFORM points are left out here, as in
                                    // ImportWithoutMeasure; the platform branch below handles
                                    // them.
                                    if (_srcVorsysPointGrid.PointType != VorsysPointType.PLATFORM)
                                    {
                                        TrolleyCalibration _trollyCalibration = null;
                                        if (_srcVorsysPointGrid.TrolleyCalibration != null)
                                        {
                                            _trollyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(_srcVorsysPointGrid.TrolleyCalibration);
                                        }

                                        var _vorsysPointGrid = destinationDataFactory.VorsysData.CreateLinePoint();
                                        _vorsysPointGrid.Init(_dstJob, _dstMastField, _srcVorsysPointGrid, _trollyCalibration);
                                        // Points dropped by the filter are never added here, so
                                        // profiler points that refer to them find no pair from
                                        // this run.
                                        vorsysPoiontMapping.AddMapping(_srcVorsysPointGrid, _vorsysPointGrid);
                                    }
                                }

                                // Profiler point clinometer
                                foreach (VorsysProfilerPoint _srcVorsysProfilerPoint in _srcMastField.VorsysProfilerPoints())
                                {
                                    ImportVorsysProfilerPoint(_dstJob, _dstMastField, _srcVorsysProfilerPoint);
                                }
                            }

                            // The sum can exceed 100 because unselected fields also step it.
                            // Example: 4 selected fields give 25 per step, and a matched job with
                            // 6 fields would reach 150, so the value is clamped.
                            _progress += _progressIncrease;
                            if (_progress > 100.0)
                            {
                                _progress = 100.0;
                            }

                            // send process progress
                            if (progress != null)
                            {
                                progress(((int)_progress));
                            }
                        }

                        // reference track
                        if (_srcJob.ReferenceTrack != null)
                        {
                            _dstJob.ReferenceTrack = GetReferenceTrack(_srcJob.ReferenceTrack);
                        }

                        // platform points temporateley in job
                        List<VorsysPoint> _temppointlist = _srcJob.PlatformPoints;
                        // There are two platform layouts. If the job has PlatformPoints, each one
                        // becomes a destination platform point without a mast field, and the
                        // platforms are copied alongside. Otherwise each platform is copied and
                        // paired with a point from TempPlatformPoints.
                        if (_temppointlist.Count > 0)
                        {
                            foreach (VorsysPoint _tempPoint in _temppointlist)
                            {
                                TrolleyCalibration _trollyCalibration = null;
                                if (_tempPoint.TrolleyCalibration != null)
                                {
                                    _trollyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(_tempPoint.TrolleyCalibration);
                                }

                                var _vorsysPointGrid = destinationDataFactory.VorsysData.CreatePlatformPoint();
                                _vorsysPointGrid.Init(_dstJob, null, _tempPoint, _trollyCalibration);
                            }
                            foreach (Platform _tempOldPlatform in _srcJob.Platform)
                            {
                                TrolleyCalibration _trollyCalibration = null;
                                if (_tempOldPlatform.TrolleyCalibration != null)
                                {
                                    _trollyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(_tempOldPlatform.TrolleyCalibration);
                                }

                                var _tempPlatform = destinationDataFactory.VorsysData.CreatePlatform();
                                _tempPlatform.Init(_dstJob, _tempOldPlatform, _trollyCalibration);
                            }
                        }
                        else
                        {
                            List<Platform> _tempplatformlist = _srcJob.Platform;
                            if (_tempplatformlist.Count > 0)
                            {
                                List<VorsysPoint> _tempPlatformPoints = _srcJob.TempPlatformPoints;
                                foreach(Platform _tempOldPlatform in _tempplatformlist)
                                {
                                    TrolleyCalibration _trollyCalibration = null;
                                    if (_tempOldPlatform.TrolleyCalibration != null)
                                    {
                                        _trollyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(_tempOldPlatform.TrolleyCalibration);
                                    }

                                    var _tempPlatform = destinationDataFactory.VorsysData.CreatePlatform();
                                    _tempPlatform.Init(_dstJob, _tempOldPlatform, _trollyCalibration);

                                    // Takes the first temporary point whose Name equals the
                                    // platform's; a platform with no such point gets no platform
                                    // point.
                                    VorsysPoint _tmpVorPoint = _tempPlatformPoints.Find((VorsysPoint _vorPoint) => { return _vorPoint.Name == _tempOldPlatform.Name; });
                                    if(_tmpVorPoint != null)
                                    {
                                        TrolleyCalibration _trollyCalibrationP = null;
                                        if (_tmpVorPoint.TrolleyCalibration != null)
                                        {
                                            _trollyCalibrationP = importFromDatafactory.MappingTrolleyCalibration.Find(_tmpVorPoint.TrolleyCalibration);
                                        } 

                                        var _tempPlatformtrueade = destinationDataFactory.VorsysData.CreatePlatformPoint();
                                        // This overload receives the PLATFORM type explicitly,
                                        // unlike the PlatformPoints branch above.
                                        _tempPlatformtrueade.Init(_dstJob, null, _tmpVorPoint, VorsysPointType.PLATFORM, _trollyCalibrationP);
                                    }
                                }
                            }
                        }

                        // Import gauge
                        foreach (Gauge _srcGauge in _srcJob.GaugeList)
                        {
                            // Gauges are copied for every selected job regardless of which mast
                            // fields were selected.
                            var _gauge = destinationDataFactory.VorsysData.CreateGauge();
                            _gauge.Init(_dstJob, _srcGauge);
                        }

                        // Clinometer out of measure
                        foreach (VorsysProfilerPoint _srcVorsysProfilerPoint in _srcJob.VorsysProfilerPointsJob())
                        {
                            // Run after all selected fields, so measure points from any copied
                            // field can be resolved.
                            ImportVorsysProfilerPoint(_dstJob, null, _srcVorsysProfilerPoint);
                        }
                    }
                }

                // import spots
                importReferenceTrackDataFactory.ImportRefPoints(sourceDataFactory, false);
            }

            // send finish progress
            if (progress != null)
            {
                // Sent after the GroupUpdate scope has been disposed, and also when no job
                // matched.
                progress(100);
            }

            // retVal is never set to false in this method.
            return retVal;
        }





        /// <summary>
        /// Creates the destination copy of one profiler point. Its measure point is translated
        /// through vorsysPoiontMapping, so it must already have been imported in this run; a point
        /// that was filtered out or skipped as PLATFORM was never mapped. Profiler and trolley
        /// calibrations are translated through importFromDatafactory's mappings, and null
        /// references stay null. A null dstMastField marks a job-level point.
        /// </summary>
        private void ImportVorsysProfilerPoint(Job dstJob, MastField dstMastField, VorsysProfilerPoint srcVorsysProfilerPoint)
        {
            VorsysPoint _mp = null;
            if (srcVorsysProfilerPoint.Measurepoint != null)
            {
                _mp = vorsysPoiontMapping.GetMappedPoint(srcVorsysProfilerPoint.Measurepoint);
            }

            ProfilerCalibration _profilerCalibration = null;
            if (srcVorsysProfilerPoint.ProfilerCalibration != null)
            {
                _profilerCalibration = importFromDatafactory.MappingProfilerCalibration.Find(srcVorsysProfilerPoint.ProfilerCalibration);
            }

            TrolleyCalibration _tachyCalibration = null;
            if (srcVorsysProfilerPoint.TrolleyCalibration != null)
            {
                _tachyCalibration = importFromDatafactory.MappingTrolleyCalibration.Find(srcVorsysProfilerPoint.TrolleyCalibration);
            }

            destinationDataFactory.VorsysData.CreateVorsysProfilerPoint().Init(dstJob, dstMastField, srcVorsysProfilerPoint,
                _mp, _profilerCalibration, _tachyCalibration);
        }





        /// <summary>
        /// Get job list from source datafactory
        /// </summary>
        /// <returns></returns>
        public List<JobInfo> GetSourceJobInfo()
        {
            // Returns an empty list instead of failing when no source factory is set.
            var retVal = sourceDataFactory != null ? sourceDataFactory.VorsysData.GetMeasureDataInfo() : new List<JobInfo>();

            return retVal;
        }




        /// <summary>
        /// Get job list from destination datafactory
        /// </summary>
        /// <returns></returns>
        public List<JobInfo> GetDestinationJobInfo()
        {
            // Returns an empty list instead of failing when no destination factory is set.
            var retVal = destinationDataFactory != null ? destinationDataFactory.VorsysData.GetMeasureDataInfo() : new List<JobInfo>();

            return retVal;
        }




        /// <summary>
        /// count of all selected mast fields
        /// </summary>
        /// <param name="jobInfoList"></param>
        /// <returns></returns>
        private int GetSelectedMeasurepointsCount(List<JobInfo> jobInfoList)
        {
            // Sums the MastFieldList sizes, so it counts mast fields rather than points; a null
            // list adds 0. Example: two jobs with 3 and 2 selected fields give 5, so each progress
            // step is 20.
            int _retVal = 0;

            foreach (JobInfo _jobInfo in jobInfoList)
            {
                List<MastFieldInfo> _mfInfoList = _jobInfo.MastFieldList;
                if (_mfInfoList != null)
                {
                    _retVal += _mfInfoList.Count;
                }
            }

            return _retVal;
        }


    }
}
