/// <summary>
/// One quiz question. answers[0] is the right answer; setOrder keeps the answers in their given order.
/// </summary>
public class QA {
	public string question;
	public string hint;
	public string[] answers;
	public bool setOrder;
}
