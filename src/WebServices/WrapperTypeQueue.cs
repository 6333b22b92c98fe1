namespace Cyvatix.WebServices
{
    using System.Collections.Generic;

    /// <summary>
    /// Очередь врапперов.
    /// </summary>
    public class WrapperTypeQueue
    {
        /// <summary>
        /// Поместить в заданную очередь тип врапера.
        /// </summary>
        public void Enqueue(string queueName, WrapperType wrapperType)
        {
            // A queue is created on the first use of its name, so a name never needs registering
            // beforehand.
            if (!m_wrapperTypes.ContainsKey(queueName))
            {
                m_wrapperTypes.Add(queueName, new Queue<WrapperType>());
            }
            m_wrapperTypes[queueName].Enqueue(wrapperType);
        }

        /// <summary>
        /// Достать из заданной очереди первый тип врапера.
        /// </summary>
        public WrapperType Dequeue(string queueName)
        {
            // Проверка входных данных.
            if (!m_wrapperTypes.ContainsKey(queueName))
            {
                // A missing queue and an empty queue both give DUMMY, so callers can't tell the
                // two apart, nor tell them from a DUMMY that was really queued.
                return WrapperType.DUMMY;
            }
            if (m_wrapperTypes[queueName].Count == 0)
            {
                return WrapperType.DUMMY;
            }

            // Возвращение результата.
            WrapperType wrapperTypeResult = m_wrapperTypes[queueName].Dequeue();
            return wrapperTypeResult;
        }

        /// <summary>
        /// Возвращает первый тип врапера из заданной очереди, оставляя его в очереди.
        /// </summary>
        public WrapperType Peek(string queueName)
        {
            // Проверка входных данных.
            if (!m_wrapperTypes.ContainsKey(queueName))
            {
                return WrapperType.DUMMY;
            }
            // Same rules as Dequeue, but the element stays in the queue.
            if (m_wrapperTypes[queueName].Count == 0)
            {
                return WrapperType.DUMMY;
            }

            // Возвращение результата.
            WrapperType wrapperTypeResult = m_wrapperTypes[queueName].Peek();
            return wrapperTypeResult;
        }

        /// <summary>
        /// Экземпляр.
        /// </summary>
        public static WrapperTypeQueue Instance { get { return m_instance; } }

        /// <summary>
        /// Очереди врапперов.
        /// </summary>
        private Dictionary<string, Queue<WrapperType>> m_wrapperTypes = new Dictionary<string, Queue<WrapperType>>();

        /// <summary>
        /// Created eagerly with the type, so Instance is never null.
        /// </summary>
        private static WrapperTypeQueue m_instance = new WrapperTypeQueue();
    }
}
