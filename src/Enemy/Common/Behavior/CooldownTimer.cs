/*
 * Reports whether an interval has passed since the last recorded time. Being a struct, it must be
 * kept in a field and updated in place, since SetLastTime on a copy would not reach the original.
 */
namespace Enemy.Common.Behavior
{
    public struct CooldownTimer
    {
        private float _lastTime;
        private float _interval;
        
        public CooldownTimer(float interval)
        {
            this._interval = interval;
            _lastTime = float.NegativeInfinity;
        }


        public bool Ready(float currentTime)
        {
            // Example: interval 1 and last time 5 give false at 5.9 and true at 6.0; the starting
            // negative infinity makes the first call true.
            return currentTime - _lastTime >= _interval;
        }

        public void SetLastTime(float currentTime)
        {
            _lastTime = currentTime;
        }

        public void SetInterval(float interval)
        {
            this._interval = interval;
        }
    }
}
