/*
 * Wraps one location report as a stop along a track, optionally with the parking report it came
 * from. Its mileage, end-stop and selection state raise change notifications for binding.
 */
using Caliburn.Micro;
using AlreTraServiceSystem.DomainModel;

namespace EvdaVo.ViewModels
{
    public class TrackStand:PropertyChangedBase
    {
        private double _relativeMileage;
      
        private bool? _isEndStand;
        private bool _isSelected;


        public TrackStand(LocationReport report)
        {
            Report = report;
        }
        /// <summary>
        /// Report comes from the parking report's location, so either constructor sets Report.
        /// ParkingReport stays null with the other constructor.
        /// </summary>
        public TrackStand(ParkingReport parkingReport)
        {
            Report = parkingReport.LocationReport;
            ParkingReport = parkingReport;
        }

        public LocationReport Report { get; private set; }
        public double RelativeMileage
        {
            get { return _relativeMileage; }
            set
            {
                _relativeMileage = value;
                NotifyOfPropertyChange(() => RelativeMileage);
            }
        }
        /// <summary>
        /// Nullable, so it starts null and has a third state beyond true and false.
        /// </summary>
        public bool? IsEndStand 
        { 
            get { return _isEndStand; } 
            set
            {
                _isEndStand = value;
                NotifyOfPropertyChange(() => IsEndStand);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }
        public ParkingReport ParkingReport { get; private set; }
    }
}
