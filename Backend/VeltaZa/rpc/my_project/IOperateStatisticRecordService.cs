/*
 * Wraps one mutable value of T behind a read-write property.
 */
namespace VeltaZa.rpc.my_project
{
	internal class ValueHolder<T>
	{
        private T value;

        public T Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}
	}
}
