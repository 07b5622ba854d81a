/*
 * User profile with a read-only id and an editable username and email.
 */
namespace VeltaZa.Licensing;

interface IUserProfile
{
	string UserId { get; }

	string Username { get; set; }

	string Email { get; set; }
}
