namespace API.Query.DataModels
{
    /// <summary>
    /// 安装实例登录的用户
    /// </summary>
    public class User
    {
        public string UserId { get; set; }

        public string Username { get; set; }

        public string Email { get; set; }

        public UserTicket Ticket { get; set; }
    }
}
