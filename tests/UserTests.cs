/*
 * Each test starts from an empty store with one registered user. It then checks User.Register,
 * User.Login and the look-ups by id, nickname and email, including the ArgumentException message
 * each gives when it refuses.
 */
using System;
using System.Linq;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// Registration, login and the user look-ups, with their refusals.
    /// </summary>
    public class UserTests
    {
        private User anna;

        public UserTests()
        {
            Store.Reset();
            anna = new User { NickName = "anna", Email = "anna@mail.example", Password = "segreta" };
            User.Register(anna);
        }

        [Fact]
        public void RegisterThenLogin()
        {
            User.Register(new User { NickName = "bruno", Email = "bruno@mail.example", Password = "x" });

            using (GaloapEntities store = new GaloapEntities())
            {
                // Ids follow registration order.
                Assert.Equal(new[] { "anna", "bruno" }, store.User.OrderBy(u => u.UserID).Select(u => u.NickName));
                // The password is kept as its MD5 digest, as the fill programs keep theirs.
                Assert.Equal("dae99ae19e00f250c447ab856bbaa3b0", store.User.Single(u => u.NickName == "anna").Password);
            }
            // Login returns the same instance that was registered, not a copy.
            Assert.Same(anna, User.Login("anna", "segreta"));
            Assert.Equal(new[] { "anna", "bruno" }, User.GetAllUsers().Select(u => u.NickName));
        }

        [Fact]
        public void RegisterRefusesATakenNicknameOrEmail()
        {
            // The nickname is checked on its own, so a new email does not get it through.
            ArgumentException nickname = Assert.Throws<ArgumentException>(() => User.Register(new User { NickName = "anna", Email = "altra@mail.example", Password = "x" }));
            Assert.Equal("User with this nickname already exists.", nickname.Message);
            // A fresh nickname with a taken email is refused too, with its own message.
            ArgumentException email = Assert.Throws<ArgumentException>(() => User.Register(new User { NickName = "anna2", Email = "anna@mail.example", Password = "x" }));
            Assert.Equal("User with this email already exists.", email.Message);
            // Neither refused user reached the store.
            Assert.Single(User.GetAllUsers());
        }

        [Fact]
        public void LoginRefusesAWrongPasswordOrAnUnknownNickname()
        {
            // Passwords are compared case-sensitively.
            Assert.Equal("Password is incorrect.", Assert.Throws<ArgumentException>(() => User.Login("anna", "Segreta")).Message);
            // An unknown nickname is refused with an ArgumentException as well; its message is not
            // checked.
            Assert.Throws<ArgumentException>(() => User.Login("nessuno", "segreta"));
        }

        [Fact]
        public void LookUpsFindAUserOrRefuseAnUnknownOne()
        {
            Assert.Same(anna, User.GetUserByID((int)anna.UserID));
            Assert.Same(anna, User.GetUserByNickname("anna"));
            Assert.Same(anna, User.GetUserByEmail("anna@mail.example"));

            // Each message puts the looked-up value first, then a space and the colon.
            Assert.Equal("99 :User ID not found.", Assert.Throws<ArgumentException>(() => User.GetUserByID(99)).Message);
            Assert.Equal("nessuno :Nickname not found.", Assert.Throws<ArgumentException>(() => User.GetUserByNickname("nessuno")).Message);
            Assert.Equal("x@mail.example :Email not found.", Assert.Throws<ArgumentException>(() => User.GetUserByEmail("x@mail.example")).Message);
        }
    }
}
