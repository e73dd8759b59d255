/// <summary>
/// Language choices, numbered implicitly from zero in declared order.
/// </summary>
enum Languages
{
    English,
    Chinese,
    TraditionalChinese,
    Russian,
    Indonesian,
    Japanese,
}
