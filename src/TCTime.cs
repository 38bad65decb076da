using System;

namespace TallyConsoleApplication
{
    #region Time of class for time related function  
    /// <summary>
    /// Wraps a DateTime with a frame rate so sub-second time can be read as frames; the frame count
    /// is only kept as milliseconds inside the clock.
    /// </summary>
    public class TCTime
    {
        private DateTime _clock;
        private int _fps;
        private int _frames = 0;

        //Constructor based on just frame per second
        public TCTime(int fps = 30)
        {
            _fps = fps;
            _clock = DateTime.Now;
        }

        //Constructor based on external datetime and frame per second information 
        public TCTime(DateTime clock, int fps = 30)
        {
            _fps = fps;
            _clock = clock;
        }

        //Constructor based on date, time and fps data
        public TCTime(DateTime date, int hour, int min, int sec, int frames, int fps = 30)
        {
            // _frames is stored here but never read again; Frames recomputes from the clock's
            // milliseconds.
            _frames = frames;
            _fps = fps;
            SetTime(date.Year, date.Month, date.Day, hour, min, sec, frames);
        }

        //Constructor based on year, month, day, time and fps
        public TCTime(int year, int month, int day, int hour, int min, int sec, int frames, int fps = 30)
        {
            _frames = frames;
            _fps = fps;
            SetTime(year, month, day, hour, min, sec, frames);
        }

        //Set Time private function for convenient
        private void SetTime(int year, int month, int day, int hour, int min, int sec, int frames)
        {
            // At 30 fps, frame 15 becomes 500 ms; frames of fps or more give 1000 ms or over,
            // which DateTime rejects.
            int msec = FramesToMilliseconds(frames);
            _clock = new DateTime(year, month, day, hour, min, sec, msec);
        }

        //Returns DateTime type
        public DateTime GetTime()
        {
            return _clock;
        }

        //public read only get properties
        public int Year
        {
            get { return _clock.Year; }
        }

        public int Month
        {
            get { return _clock.Month; }
        }

        public int Day
        {
            get { return _clock.Day; }
        }

        public int Hour
        {
            get { return _clock.Hour; }
        }

        public int Minute
        {
            get { return _clock.Minute; }
        }

        public int Second
        {
            get { return _clock.Second; }
        }

        public int Millisecond
        {
            get {return _clock.Millisecond; }
        }

        public int Frames
        {
            // Frames are rounded up to whole milliseconds and truncated back: at 30 fps frame 1
            // becomes 34 ms, and 34 ms maps back to frame 1.
            get { return MillisecondsToFrames(_clock.Millisecond); }
        }

        public int FPS
        {
            get { return _fps; }
        }

        public void AddSeconds(int n)
        {
            _clock = _clock.AddSeconds(n);
        }

        public void AddMilliseconds(int n)
        {
            _clock = _clock.AddMilliseconds(n);
        }

        //To get a String representation of this class.
        public override string ToString()
        {
            string apm = _clock.ToString("tt");
            // Uses the 12-hour clock with an AM/PM designator, unlike GetShortTime, which is
            // 24-hour.
            return string.Format("{0}:{1:d2}:{2:d2} {3}", _clock.ToString("hh"), _clock.Minute, _clock.Second, _clock.ToString("tt"));
        }

        //To get a short String representation of this class.
        public string GetShortTime()
        {
            return string.Format("{0:d2}:{1:d2}:{2:d2}", _clock.Hour, _clock.Minute, _clock.Second);
        }

        //To parse a short string representation of type Tuple<int, int, int, int>
        public Tuple<int, int, int, int> ParseShortTime(string s)
        {
            s = s.Trim();
            if (s.Length == 11)
            {
                if (s[2] == ':' && s[5] == ':' && s[8] == '.')
                {

                    int minutes, seconds, day, month;
                    if (int.TryParse(s.Substring(0, 2), out minutes) && int.TryParse(s.Substring(3, 2), out seconds) && int.TryParse(s.Substring(6, 2), out day) && int.TryParse(s.Substring(9, 2), out month))
                    {
                        return new Tuple<int, int, int, int>(minutes, seconds, day, month);
                    }
                }
            }
            return null;
        }

        //Helper Function 
        public int FramesToMilliseconds(int frameNumber)
        {
            // Integer multiply happens before the cast, so very large frame numbers overflow
            // before division; fps of zero yields infinity, cast to an undefined int.
            double result = (double)(frameNumber * 1000) / (double)_fps;
            return (int)Math.Ceiling(result);
        }

        //Helper Function 
        public int MillisecondsToFrames(int milliseconds)
        {
            // fps of zero makes the result 0.
            double result = milliseconds * _fps / 1000.0;
            return (int)result;
        }
    }
    #endregion
}
