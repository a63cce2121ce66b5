/*
 * Models one recorded data file for display: its CSV rows and header, per-channel thresholds,
 * start and stop times, four channel configurations, sample and marker counts, a file index and a
 * DistribuitedFile flag. Every property setter stores the value and raises a change notification
 * under the property's own name, so bindings refresh when a whole value is replaced. The
 * constructor creates the four channel configurations, but the three lists stay null until a
 * caller assigns them. NewGraphChannelData is a plain row type with no notification.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;

namespace MimeNix.Data
{
    public class NewFileData : ObservableObject
    {
        /// <summary>
        /// Only replacing one of these lists raises a notification; adding or removing items in the
        /// existing list does not, because the list itself is not observed here.
        /// </summary>
        private IList<NewGraphChannelData> csv;
        private IList<NewChannelThreshold> threshold;
        private IList<string> csvHeader;

        private uint fileIndex;
        private DateTime startTimeStamp;
        private DateTime stopTimeStamp;

        private NewChannelConfiguration ch1;
        private NewChannelConfiguration ch2;
        private NewChannelConfiguration ch3;
        private NewChannelConfiguration ch4;

        private ulong u64SampleCount;
        private ulong u64MarkerCount;
        private bool distribuitedFile;  

        /// <summary>
        /// Ch1 to Ch4 are filled here so callers can read channel settings without null checks;
        /// Csv, CsvHeader and Threshold are not filled, so they start as null.
        /// </summary>
        public NewFileData()
        {
            this.Ch1 = new NewChannelConfiguration();
            this.Ch2 = new NewChannelConfiguration();
            this.Ch3 = new NewChannelConfiguration();
            this.Ch4 = new NewChannelConfiguration();
        }
        public IList<NewGraphChannelData> Csv
        {
            get => csv;
            set
            {
                csv = value;
                RaisePropertyChanged("Csv");
            }               
        }
        public IList<string> CsvHeader
        {
            get => csvHeader;
            set
            {
                csvHeader = value;
                RaisePropertyChanged("CsvHeader");
            }
        }

        /// <summary>
        /// Both timestamps hold DateTime.MinValue until they are assigned.
        /// </summary>
        public DateTime StartTimeStamp
        {
            get => startTimeStamp;
            set
            {
                startTimeStamp = value;
                RaisePropertyChanged("StartTimeStamp");
            }
        }

        public DateTime StopTimeStamp
        {
            get => stopTimeStamp;
            set
            {
                stopTimeStamp = value;
                RaisePropertyChanged("StopTimeStamp");
            }
        }

    public NewChannelConfiguration Ch1
        {
            get => ch1;
            set
            {
                ch1 = value;
                RaisePropertyChanged("Ch1");
            }
        }
        public NewChannelConfiguration Ch2
        {
            get => ch2;
            set
            {
                ch2 = value;
                RaisePropertyChanged("Ch2");
            }
        }
        public NewChannelConfiguration Ch3
        {
            get => ch3;
            set
            {
                ch3 = value;
                RaisePropertyChanged("Ch3");
            }
        }
        public NewChannelConfiguration Ch4
        {
            get => ch4;
            set
            {
                ch4 = value;
                RaisePropertyChanged("Ch4");
            }
        }

        public ulong U64SampleCount
        {
            get => u64SampleCount;
            set
            {
                u64SampleCount = value;
                RaisePropertyChanged("U64SampleCount");
            }
        }
        public ulong U64MarkerCount
        {
            get => u64MarkerCount;
            set
            {
                u64MarkerCount = value;
                RaisePropertyChanged("U64MarkerCount");
            }
        }
        public uint FileIndex
        {
            get => fileIndex;
            set
            {
                fileIndex = value;
                RaisePropertyChanged("FileIndex");
            }
        }
        public IList<NewChannelThreshold> Threshold
        {
            get => threshold;
            set
            {
                threshold = value;
                RaisePropertyChanged("Threshold");
            }
        }

        public bool DistribuitedFile
        {
            get => distribuitedFile;
            set
            {
                distribuitedFile = value;
                RaisePropertyChanged("DistribuitedFile");
            }
        }
    }

    /// <summary>
    /// Each row keeps its timestamp and its channel values as strings, and because it raises no
    /// change notification, editing a row after binding does not update the view.
    /// </summary>
    public class NewGraphChannelData
    {
        public string DateTime { get; set; }
        public IList<string> Ch { get; set; }
        
    }
}
