/*
 * Runs a task while a timer slowly advances a progress value, then quickly fills the rest of a
 * fixed slice of the bar once the task returns. Start sets that slice from maxProcessPercent,
 * where 10 becomes 0.10. GetFakeCount and GetAllCount use the same fraction, so they give
 * meaningful results only after Start.
 */
using System;
using System.Timers;
using System.Threading;

namespace GoogleDataRecovery.FakeProcess
{
    public class FakeProcesser
    {
        //目前进度
        private double _curProcess;

        //最大进度 浮点数
        private double _maxProcessPercent;//总进度的10%
       
        //停止扫描判断
        private CancellationToken _cancellationToken;

        public FakeProcesser()
        {

        }

        public FakeProcesser(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
        }

        public T Start<T>(
            Action<double> updatePro, 
            Func<T> doWork, 
            double initProcess = 0,
            int maxProcessPercent = 10)
        {
            // The timer raises Elapsed on a pool thread. updatePro is called from there during the
            // work and from the calling thread afterwards. At 0.0001 per second, the timer stops
            // about 0.0005 short of the maximum.
            System.Timers.Timer t = new System.Timers.Timer(1000);
            //进度条最大进度为总时间的10%
            _curProcess = initProcess;
            _maxProcessPercent = maxProcessPercent * 0.01;
            //每秒增加浮点百分比0.0001
            t.Elapsed += new ElapsedEventHandler((s, e) =>
            {
                _curProcess += 0.0001;
                updatePro(_curProcess);
                if (_curProcess >= _maxProcessPercent - 0.0005)
                {
                    t.Stop();
                }
            });

            t.Start();
            //开启实际任务
            T result = doWork();
            t.Stop();

            // After the work returns, the value steps by 0.001 every 30 ms. For example, going
            // from 0.01 to 0.095 takes 85 steps, about 2.6 seconds. A cancellation returns without
            // setting the value to the maximum.
            while (_curProcess <= _maxProcessPercent - 0.005)
            {
                if (IsCancellationRequested())
                    return result;

                _curProcess += 0.001;
                updatePro(_curProcess);

                Thread.Sleep(30);
            }

            //设置进度为最大进度
            updatePro(_maxProcessPercent);

            return result;
        }

        private bool IsCancellationRequested()
        {
            // With the parameterless constructor the token is the default token, whose
            // IsCancellationRequested is false.
            if (this._cancellationToken == null)
                return false;

            return this._cancellationToken.IsCancellationRequested;
        }

        /// <summary>
        /// //界面显示文件数同进度条进度相比平缓 这里用不均匀略快速度统计文件数
        /// </summary>
        public int GetFakeCount(int actualCount)
        {
            // Example with the slice at 0.10: 900 actual gives 900 / 0.9 × 0.1 = 100.
            // GetAllCount(900) gives 1000.
            return (int)((actualCount / (1 - _maxProcessPercent) * _maxProcessPercent));
        }
        public int GetAllCount(int actualCount)
        {
            return (int)((actualCount / (1 - _maxProcessPercent)));
        }
    }
}
