namespace CaldeLix.modelv
{
    /// <summary>
    /// DataContext of Window_LikeMain. The model is the tab state MainVM, which is also a BaseModel,
    /// so the window's toast goes through the same object.
    /// </summary>
    public class LikeMainVM
    {
        public MainVM model { get; set; }

        public LikeMainVM()
        {
            model = new MainVM();
        }
    }
}
