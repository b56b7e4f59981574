/*
 * Carries the chosen partner cards between scenes; a null list becomes an empty array.
 */
using NetworkModel;

public class GroupLessonLoadParameter : ISceneLoadParameter {

	public UserCard[] SelectedPartners { get; private set; }

	public GroupLessonLoadParameter(UserCard[] partners = null) {
		SelectedPartners = partners ?? new UserCard[0];
	}
}
