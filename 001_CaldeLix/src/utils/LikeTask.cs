/*
 * Runs a worker function on the thread pool and passes its result to a callback on the WPF UI
 * thread, in an int form and an object form. Each constructor fills only its own pair of delegates
 * and leaves the other pair null. Use Run after the int constructor and RunObj after the object
 * one.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace CaldeLix.utils
{
    /// <summary>
    /// 后台任务（仿 Android AsyncTask）：doInBackground 在工作线程执行，
    /// 其返回值交给 onPostExecute，在 WPF 的 UI 线程（Dispatcher）上执行。
    /// </summary>
    public class LikeTask
    {
        private Func<int> doInBackground;
        private Action<int> onPostExecute;
        private Func<object> doInBackgroundObj;
        private Action<object> onPostExecuteObj;

        public LikeTask(Func<int> doInBackground, Action<int> onPostExecute)
        {
            this.doInBackground = doInBackground;
            this.onPostExecute = onPostExecute;
        }

        public LikeTask(Func<object> doInBackground, Action<object> onPostExecute)
        {
            this.doInBackgroundObj = doInBackground;
            this.onPostExecuteObj = onPostExecute;
        }

        /// <summary>
        /// 执行 int 版本的任务
        /// </summary>
        public void Run()
        {
            // Dispatcher.Invoke blocks the worker until the callback finishes on the UI thread,
            // and it needs a running WPF Application. If doInBackground throws, the task ends
            // there and the callback never runs.
            Task.Run(() =>
            {
                int ret = doInBackground();
                Application.Current.Dispatcher.Invoke(() => onPostExecute(ret));
            });
        }

        /// <summary>
        /// 执行 object 版本的任务
        /// </summary>
        public void RunObj()
        {
            Task.Run(() =>
            {
                object ret = doInBackgroundObj();
                Application.Current.Dispatcher.Invoke(() => onPostExecuteObj(ret));
            });
        }
    }
}
