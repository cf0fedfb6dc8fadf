namespace Common.Model
{
    public class UserModel
    {
        public long ID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// 100 or more is an administrator (see Common.Enum.UserLevel).
        /// </summary>
        public int UserLevel { get; set; }
    }
}
