using System;
namespace API.Query.DataModels
{
    /// <summary>
    /// 用户的登录令牌
    /// </summary>
    public class UserTicket
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public int Duration { get; set; }

        public DateTime ExpireAt { get; set; }
    }
}
